/*
 * Holds the data classes for results from the cloud backend. These cover a gamer outline with its
 * games, devices, tokens, domains and profile, as well as leaderboard pages, balances, key-value
 * data, relations, store products and error results. Fields are public and mostly use the
 * anti-cheat Obscured types, and the classes nest one another: OutlineJson holds DomainJson
 * entries, each of which holds a BalanceJson, KeyValueReadJson, RelationsJson, LeaderBoardJson and
 * PropertiesJson. Each ToString builds a one-line debug text by concatenation, including nested
 * objects and indexed array entries, and timestamp fields are also shown after conversion by
 * CloudBuilderManager.IsoStringToDateTime. Only OutlineJson carries logic: its servertime setter
 * records the clock offset to the server, and GetDomain looks up a domain by name.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TELVOVIO.Engine;
using LitJson;
using System;
using TELVOVIO.ClanOfTheCloud;

namespace TELVOVIO.ClanOfTheCloud
{
  /// <summary>
  /// Has no members of its own and only groups the nested classes, so other code names them as
  /// CloudBuilder_Objects.X, as CloudBuilder_StoreObjects does with StoreProduct.
  /// </summary>
  public class CloudBuilder_Objects
  {
    //INVENTORY OBJECTS

    //balanceResult
    public class BalanceJson
    {
      public ObscuredInt BT;    // Booster Token (BT)
      public ObscuredInt EN;    // Enerdjinns (EN)
      public ObscuredInt EB;    // Enerdjinns Bonus (EB)
      public ObscuredInt JC;    // Dorrolix Crystal (JC)

      /// <summary>
      /// Joins the four amounts into one labelled line. When this object is null inside a
      /// DomainJson, concatenating the null reference gives empty text, so the outer ToString
      /// prints empty braces instead of throwing.
      /// </summary>
      public override string ToString()
      {
        string _str = "BT(boosterTokens): " + BT;
        _str += ", EN(enerdjinns): " + EN;
        _str += ", EB(enerdjinnsBonus): " + EB;
        _str += ", JC(dorrolixCrystals): " + JC;
        return _str;
      }

    };

    //deviceResult.list
    public class DeviceJson
    {
      public ObscuredString id;
      public ObscuredString osname;
      public ObscuredString osversion;
      public ObscuredString name;
      public ObscuredString model;
      public ObscuredString version;
      public ObscuredString ts;
      public ObscuredString ip;

      public override string ToString()
      {
        string _str = "id: " + id;
        _str += ", osname: " + osname;
        _str += ", osversion: " + osversion;
        _str += ", name: " + name;
        _str += ", model: " + model;
        _str += ", version: " + version;
        // ts is printed twice, raw and as parsed by CloudBuilderManager.IsoStringToDateTime, so
        // every call to ToString runs that conversion on the stored text.
        _str += ", ts: " + ts + " (" + CloudBuilderManager.IsoStringToDateTime(ts) + ")";
        _str += ", ip: " + ip;
        return _str;
      }
    };

    //RequestResult
    public class ErrorResult
    {
      public ObscuredString details;
      public ObscuredString name;
      public ObscuredString message;
      public ObscuredInt status;
      //Internaly used
      public ObscuredInt _httpcode;
      public ObscuredInt _error;    // _error : 0 = GB_NONE, 1 = GB_NETWORK, 2 = GB_INCOHERENCE, 3 = GB_INTERNAL
      public ObscuredInt _curlerror;    // _curlerror:0 => Success, !0 => Error (see http://curl.haxx.se/libcurl/c/libcurl-errors.html)

      /// <summary>
      /// Prints the values from the server response first and then the locally set codes, so one
      /// log line shows both what the backend said and how the call ended on the client side.
      /// </summary>
      public override string ToString()
      {
        string _str = "ErrorResult >> ";
        _str += "details: " + details;
        _str += ", name: " + name;
        _str += ", message: " + message;
        _str += ", status: " + status;

        _str += ", _httpcode: " + _httpcode;
        _str += ", _error: " + _error;
        _str += ", _curlerror: " + _curlerror;
        return _str;
      }
    };

    //User_GetNetworkFriendsResult.json
    public class FriendJson
    {
      public ObscuredString gamer_id;
      /// <summary>
      /// The nested profile may be null, and concatenation then prints nothing for it rather than
      /// throwing.
      /// </summary>
      public ProfileJson profile;

      public override string ToString()
      {
        string _str = "gamer_id: " + gamer_id;
        _str += "Profile {" + profile + "}";
        return _str;
      }
    };

    //outlineResult.games
    public class GameJson
    {
      public ObscuredString appid;
      public ObscuredString ts;   // "2016-03-09T16:47:44+0200"
      /// <summary>
      /// Treated as the same ISO form as ts, since ToString passes both through IsoStringToDateTime
      /// in the same way.
      /// </summary>
      public ObscuredString lastlogin;

      public override string ToString()
      {
        string _str = "appid: " + appid;
        _str += ", ts: " + ts + " (" + CloudBuilderManager.IsoStringToDateTime(ts) + ")";
        _str += ", lastlogin: " + lastlogin + " (" + CloudBuilderManager.IsoStringToDateTime(lastlogin) + ")";
        return _str;
      }
    };

    //leaderBoardResult 
    public class GameModeJson
    {
      public ObscuredInt maxpage;
      public ObscuredInt page;

      public ObscuredInt rankOfFirst;
      public ScoreJson[] scores;

      public override string ToString()
      {
        string _str = "maxpage: " + maxpage;
        _str += ", page: " + page;
        _str += ", rankOfFirst: " + rankOfFirst;
        // A response may omit scores, so a null array is skipped. Three scores append Score[0]
        // {…}, Score[1] {…} and Score[2] {…}, each preceded by a comma.
        if (scores != null)
        {
          for (int i = 0; i < scores.Length; i++)
          {
            _str += ", Score[" + i + "] {" + scores[i] + "}";
          }
        }
        return _str;
      }
    };

    //bestname result gameMode
    public class BestScoreJson
    {
      /// <summary>
      /// Here LB is a whole page of type GameModeJson, whereas LeaderBoardJson.LB is a single score
      /// entry.
      /// </summary>
      public GameModeJson LB;
      public CloudBuilder_BatchObjects.CustomDataProfileJson[] customData;

      public override string ToString()
      {
        string _str = "GameMode {" + LB + "}";
        if (customData != null)
        {
          for (int i = 0; i < customData.Length; i++)
          {
            _str += ", CustomData[" + i + "] {" + customData[i] + "}";
          }
        }
        return _str;
      }
    };

    //outlineResult.domains
    public class DomainJson
    {
      /// <summary>
      /// One entry of OutlineJson.domains; OutlineJson.GetDomain finds it by comparing this domain
      /// field.
      /// </summary>
      public ObscuredString domain;
      public ObscuredString lastTx;

      public BalanceJson balance;
      public KeyValueReadJson fs;
      public RelationsJson relations;
      public LeaderBoardJson lb;
      public PropertiesJson properties;

      public override string ToString()
      {
        string _str = "domain: " + domain;
        _str += ", lastTx: " + lastTx;
        // Any nested object left null prints as empty braces, because concatenating a null
        // reference gives empty text.
        _str += ", Balance {" + balance + "}";
        _str += ", KeyValueRead {" + fs + "}";
        _str += ", Relations {" + relations + "}";
        _str += ", LeaderBoard {" + lb + "}";
        _str += ", Properties {" + properties + "}";
        return _str;
      }
    };

    //outlineResult
    public class KeyValueReadJson
    {
      //User_KeyValueReadResult
      public ObscuredString carteFidelite;
      /// <summary>
      /// Every stored value is kept as a string whatever it stands for, so callers parse numbers,
      /// dates or flags themselves. Only playerCrystalMultiplier is a nested object.
      /// </summary>
      public ObscuredString chosenDream;
      public ObscuredString firstChosenDream;
      public ObscuredString lastContestKnown;
      public ObscuredString lastEnerdjinnsUpdate;
      public ObscuredString lastWheelPlayed;
      public ObscuredString newsChecked;
      public ObscuredString tutorialDone;
      public ObscuredString popupRateAppLastTickets;
      public ObscuredString popupRateAppAlreadyRated;
      public ObscuredString gamesPlayedToShowBoosters;
      public ObscuredString gameXP;
      public ObscuredString startGameDateTime;
      public PlayerCrystalMultiplierJson playerCrystalMultiplier;

      public ObscuredInt _error;    // _error : 0 = GB_NONE, 1 = GB_NETWORK, 2 = GB_INCOHERENCE, 3 = GB_INTERNAL
      public ObscuredInt _httpcode;

      public override string ToString()
      {
        // Prints every field including the two status codes, but not in declaration order.
        string _str = "User_KeyValueReadResult >> ";
        _str += "carteFidelite: " + carteFidelite;
        _str += ", chosenDream: " + chosenDream;
        _str += ", firstChosenDream: " + firstChosenDream;
        _str += ", lastContestKnown: " + lastContestKnown;
        _str += ", lastEnerdjinnsUpdate: " + lastEnerdjinnsUpdate;
        _str += ", lastWheelPlayed: " + lastWheelPlayed;
        _str += ", newsChecked: " + newsChecked;
        _str += ", popupRateAppLastTickets: " + popupRateAppLastTickets;
        _str += ", popupRateAppAlreadyRated: " + popupRateAppAlreadyRated;
        _str += ", tutorialDone: " + tutorialDone;
        _str += ", gamesPlayedToShowBoosters: " + gamesPlayedToShowBoosters;
        _str += ", startGameDateTime: " + startGameDateTime;
        _str += ", PlayerCrystalMultiplierJson {" + playerCrystalMultiplier + "}";
        _str += ", gameXP: " + gameXP;
        _str += ", _error: " + _error;
        _str += ", _httpcode: " + _httpcode;
        return _str;
      }
    };

    //bestName result
    public class LeaderBoardJson
    {
      /// <summary>
      /// A single score entry, unlike BestScoreJson.LB, which holds a whole leaderboard page.
      /// </summary>
      public ScoreItemJson LB;

      public override string ToString()
      {
        string _str = "ScoreItem {" + LB + "}";
        return _str;
      }
    };

    //outlineResult.links
    public class LinksJson
    {
      public ObscuredString facebook;

      public override string ToString()
      {
        string _str = "facebook: " + facebook;
        return _str;
      }
    };

    //request outline
    public class OutlineJson
    {
      public ObscuredString network;
      public ObscuredString networkid;
      public ObscuredString registerTime;
      public ObscuredString registerBy;

      public GameJson[] games;
      public ProfileJson profile;
      public DeviceJson[] devices;
      public TokenJson[] tokens;
      public LinksJson links;
      public DomainJson[] domains;

      /// <summary>
      /// Backing store for servertime. It is private so every write goes through the setter that
      /// refreshes deltaTimeWithServer.
      /// </summary>
      private ObscuredString _servertime;
      /// <summary>
      /// Server time minus local UTC time at the moment servertime was last assigned. It is
      /// positive when the server clock runs ahead.
      /// </summary>
      public TimeSpan deltaTimeWithServer;

      public ObscuredString gamer_id;
      public ObscuredString gamer_secret;
      public ObscuredInt passwordChanged;
      public CloudBuilder_BatchObjects.CustomDataOutlineJson[] customData;

      /// <summary>
      /// Starts the strings empty and the arrays at length zero, so ToString and GetDomain work on
      /// an outline that was never filled from the server. profile and links get fresh objects.
      /// </summary>
      public OutlineJson()
      {
        network = string.Empty;
        networkid = string.Empty;
        registerTime = string.Empty;
        registerBy = string.Empty;

        games = new GameJson[0];
        // ProfileJson's constructor reads LocalizationManager's singleton, so building an
        // OutlineJson also touches that singleton.
        profile = new ProfileJson();
        devices = new DeviceJson[0];
        tokens = new TokenJson[0];
        links = new LinksJson();
        domains = new DomainJson[0];

        // Assigning through the property rather than the backing field runs the setter, so
        // deltaTimeWithServer is computed here as well.
        servertime = string.Empty;
        gamer_id = string.Empty;
        gamer_secret = string.Empty;
        passwordChanged = 0;
        customData = new CloudBuilder_BatchObjects.CustomDataOutlineJson[0];
      }

      public ObscuredString servertime
      {
        get { return _servertime; }
        // Example: if the server reports 12:00:10 while DateTime.UtcNow is 12:00:04, the delta is
        // +6 seconds, and adding it to local UTC gives the server's clock. The delta is taken only
        // at assignment, so later reads do not refresh it.
        set { deltaTimeWithServer = (CloudBuilderManager.IsoStringToDateTime(value) - DateTime.UtcNow); _servertime = value; }
      }

      /// <summary>
      /// Linear scan that returns the first entry whose domain equals _domain. It returns null when
      /// nothing matches or domains is empty, and the array must hold no null entries because each
      /// one is dereferenced.
      /// </summary>
      public DomainJson GetDomain(string _domain)
      {
        for (int i = 0; i < domains.Length; i++)
        {
          if (domains[i].domain == _domain)
          {
            return domains[i];
          }
        }
        return null;
      }

      /// <summary>
      /// Follows the same pattern as the nested classes: scalar fields first, then each non-null
      /// array expanded with its indices. servertime is shown raw and converted, followed by the
      /// stored delta.
      /// </summary>
      public override string ToString()
      {
        string _str = "network: " + network;
        _str += ", networkid: " + networkid;
        _str += ", registerTime: " + registerTime + " (" + CloudBuilderManager.IsoStringToDateTime(registerTime) + ")";
        _str += ", registerBy: " + registerBy;
        if (games != null)
        {
          for (int i = 0; i < games.Length; i++)
          {
            _str += ", Game[" + i + "] {" + games[i] + "}";
          }
        }
        _str += ", Profile {" + profile + "}";
        if (devices != null)
        {
          for (int i = 0; i < devices.Length; i++)
          {
            _str += ", Device[" + i + "] {" + devices[i] + "}";
          }
        }
        if (tokens != null)
        {
          for (int i = 0; i < tokens.Length; i++)
          {
            _str += ", Token[" + i + "] {" + tokens[i] + "}";
          }
        }
        _str += ", Links {" + links + "}";
        if (domains != null)
        {
          for (int i = 0; i < domains.Length; i++)
          {
            _str += ", Domain[" + i + "] {" + domains[i] + "}";
          }
        }
        _str += ", servertime: " + servertime + " (" + CloudBuilderManager.IsoStringToDateTime(servertime) + ")";
        _str += ", deltaTimeWithServer: " + deltaTimeWithServer;
        if (customData != null)
        {
          for (int i = 0; i < customData.Length; i++)
          {
            _str += ", CustomData[" + i + "] {" + customData[i] + "}";
          }
        }
        return _str;
      }
    };

    //outlineResult.profile
    public class ProfileJson
    {
      public ObscuredString email;
      public ObscuredString displayName;
      public ObscuredString lang;

      public ObscuredString firstName;
      public ObscuredString lastName;
      public ObscuredString avatar;
      public ObscuredString addr1;
      public ObscuredString addr2;
      public ObscuredString addr3;

      /// <summary>
      /// lang defaults to the current language from LocalizationManager's singleton, and the email,
      /// name, avatar and addr1 fields start empty.
      /// </summary>
      public ProfileJson()
      {
        email = string.Empty;
        displayName = string.Empty;
        lang = Singleton<LocalizationManager>.Instance.Language;
        firstName = string.Empty;
        lastName = string.Empty;
        avatar = string.Empty;
        addr1 = string.Empty;
      }

      public override string ToString()
      {
        string _str = "email: " + email;
        _str += ", displayName: " + displayName;
        _str += ", lang: " + lang;
        _str += ", firstName: " + firstName;
        _str += ", lastName: " + lastName;
        _str += ", avatar: " + avatar;
        _str += ", addr1: " + addr1;
        _str += ", addr2: " + addr2;
        _str += ", addr3: " + addr3;
        return _str;
      }
    };

    //outlineResult.domains.properties
    public class PropertiesJson
    {
      /// <summary>
      /// Both values stay raw strings, and nothing here parses them.
      /// </summary>
      public ObscuredString cheatDetections;
      public ObscuredString profile;

      public override string ToString()
      {
        string _str = "cheatDetections: " + cheatDetections;
        _str += ", profile: " + profile;
        return _str;
      }
    };

    //outlineResult 
    public class PlayerCrystalMultiplierJson
    {
        /// <summary>
        /// The field initializers give an index of 0 and empty timestamps, so a fresh instance has
        /// defined values before any data is loaded.
        /// </summary>
        public ObscuredInt multiplierIndex = 0;//sonarCrystalMultiplierIndex
        public ObscuredString lastEndGameTimestamp = string.Empty;
        public ObscuredString endBonusMultiplierTime = string.Empty;

      public override string ToString()
      {
        string _str = "multiplierIndex: " + multiplierIndex;
        _str += ", lastEndGameTimestamp: " + lastEndGameTimestamp;
        _str += ", endBonusMultiplierTime: " + endBonusMultiplierTime;

        return _str;
      }
    }

    //outlineResult.domains.relations
    public class RelationsJson
    {
      public string[] friends;
      public string[] blacklist;
      public ObscuredString godfather;
      public ObscuredString[] godchildren;  //obsolete
      public ObscuredString godfatherCode;

      /// <summary>
      /// Friends are comma-separated among themselves, and one ", " follows whenever the friends
      /// array exists. For example, friends {a,b} and blacklist {c} give "Friends[0] {a},
      /// Friends[1] {b}, Blacklist[0] {c}, godfather: …".
      /// </summary>
      public override string ToString()
      {
        string _str = string.Empty;
        if (friends != null)
        {
          for (int i = 0; i < friends.Length; i++)
          {
            if (i > 0)
            {
              _str += ", ";
            }
            _str += "Friends[" + i + "] {" + friends[i] + "}";
          }
        }
        if (friends != null)
        {
          _str += ", ";
        }
        if (blacklist != null)
        {
          for (int i = 0; i < blacklist.Length; i++)
          {
            if (i > 0)
            {
              _str += ", ";
            }
            _str += "Blacklist[" + i + "] {" + blacklist[i] + "}";
          }
        }
        _str += ", godfather: " + godfather;

        if (godchildren != null)
        {
          for (int i = 0; i < godchildren.Length; i++)
          {
            _str += ", Godchild[" + i + "] {" + godchildren[i] + "}";
          }
        }
        _str += ", godfatherCode: " + godfatherCode;
        return _str;
      }
    };

    //leaderBoardResult.scores
    public class ScoreJson
    {
      public ObscuredInt rank;
      public ObscuredString gamer_id;
      public ProfileJson profile;
      public CloudBuilder_Models.ProfileProperty profileProperty;
      public ScoreItemJson score;


      public override string ToString()
      {
        string _str = "rank: " + rank;
        _str += ", gamer_id: " + gamer_id;
        _str += ", Profile {" + profile + "}";
        _str += ", ProfileProperty {" + profileProperty + "}";
        _str += ", ScoreItem {" + score + "}";
        return _str;
      }
    };

    //bestName result 
    public class ScoreItemJson
    {
      public ObscuredString timestamp;
      /// <summary>
      /// score and rank are 64-bit here, while ScoreJson.rank is an int.
      /// </summary>
      public ObscuredLong score;
      public ObscuredString info;//could be ScoreInfo object
      public ObscuredString order;
      public ObscuredLong rank;

      public override string ToString()
      {
        string _str = "timestamp: " + timestamp + " (" + CloudBuilderManager.IsoStringToDateTime(timestamp) + ")";
        _str += ", score: " + score;
        string _info;
        // info is first parsed as JSON into a ScoreInfo. Any exception from that parse, such as
        // when info holds plain text, falls back to printing info unchanged, so a bad value cannot
        // make ToString throw.
        try { _info = "" + JsonMapper.ToObject<CloudBuilder_Models.ScoreInfo>(info); }
        catch (Exception) { _info = "" + info; }
        _str += ", ScoreInfo {" + _info + "}";
        _str += ", order: " + order;
        _str += ", rank: " + rank;
        return _str;
      }
    };

    //product Object for store control
    public class StoreProduct
    {
      public ObscuredString productId;
      public ObscuredString internalProductId;
      /// <summary>
      /// price is a double here, while Purchase in CloudBuilder_StoreObjects stores its price as a
      /// float.
      /// </summary>
      public ObscuredDouble price;
      public ObscuredString currency;

      public override string ToString()
      {
        string _str = "productId: " + productId;
        _str += ", internalProductId: " + internalProductId;
        _str += ", price: " + price;
        _str += ", currency: " + currency;
        return _str;
      }
    };

    //outlineResult.tokens
    public class TokenJson
    {
      public ObscuredString os;
      public ObscuredString token;
      public ObscuredString domain;  // not set if global

      public override string ToString()
      {
        string _str = "os: " + os;
        _str += ", token: " + token;
        _str += ", domain: " + domain;
        return _str;
      }
    };

    //getLocalFriendsResult.json
    public class UserProfileJson
    {
      public ObscuredString gamer_id;
      public ProfileJson profile;
      public CloudBuilder_Models.ProfileProperty profileProperty;

      public override string ToString()
      {
        string _str = "gamer_id: " + gamer_id;
        _str += ", Profile {" + profile + "}";
        _str += ", ProfileProperty {" + profileProperty + "}";
        return _str;
      }
    };

    //versionControlResult.reviewMode
    public class ReviewMode
    {
      /// <summary>
      /// Each platform has an int flag paired with a maximum version string, and nothing here
      /// interprets either one.
      /// </summary>
      public ObscuredInt IOS;
      public ObscuredString versionMaxIOS;
      public ObscuredInt android;
      public ObscuredString versionMaxAndroid;

      public override string ToString()
      {
        string _str = "IOS: " + IOS;
        _str += ", versionMaxIOS: " + versionMaxIOS;
        _str += ", android: " + android;
        _str += ", versionMaxAndroid: " + versionMaxAndroid;
        return _str;
      }
    };
  }
}
