/*
 * Stand-in for the game's backend server: the server-side hooks that CUser_Batch (and a login's
 * "thenBatch" option) run by name, with the parameters that CloudBuilder_BatchModels.cs builds.
 * Each applies the plainest rule that uses its inputs, said above it; nothing more is computed.
 */
using System;
using System.Globalization;
using LitJson;

namespace CloudBuilderStub
{
	public static unsafe partial class CloudBuilderServer
	{
		class BatchError : Exception
		{
			public readonly string Name;
			public BatchError(string name, string message) : base(message) { Name = name; }
		}

		// The hook's answer, or null when there is no hook of that name.
		static JsonData Batch(JsonData user, string name, JsonData p)
		{
			string contest = Str(Get(p, "currentContestName"));
			JsonData result = Obj();
			switch (name)
			{
				// ContestLogin: the gamer's domains, seen for the running contest (ContestView).
				case "ContestLogin":
					return Domains(user, contest, Str(Get(p, "globalDataDomain")));

				// ContestOutline: the gamer's outline, its domains seen for the running contest.
				case "ContestOutline":
					result["outline"] = Outline(user, contest, Str(Get(p, "globalDataDomain")));
					return result;

				// ContestTransaction: adds the deltas it is given to the global and the private balances
				// and answers the balances seen for the contest. ContestTransactionSocial does the same and
				// counts one more contribution in the social key-value (socialKeyDomain, socialKeyName).
				case "ContestTransaction":
				case "ContestTransactionSocial":
				{
					string global = Str(Get(p, "globalTransactionDomain"));
					AddToBalance(user, global, Get(p, "globalTransactionFields"), 0);
					AddToBalance(user, "private", Get(p, "privateTransactionFields"), 0);
					if (name == "ContestTransactionSocial")
					{
						JsonData values = Child(state["global"], Str(Get(p, "socialKeyDomain")) ?? string.Empty);
						string key = Str(Get(p, "socialKeyName")) ?? string.Empty;
						values[key] = Number(Long(Get(values, key)) + 1);
					}
					foreach (string domain in new[] { "private", global })
						if (domain != null)
						{
							JsonData view = ContestView(Get(Domain(user, domain), "balance"), contest);
							foreach (string currency in view.Keys)
								result[currency] = view[currency];
						}
					return result;
				}

				// ContestChangeReward: previousJC is the gamer's "JC" + previousContestName in globalDataDomain,
				// rewardJC that times the ratio held by the key-value rewardKeyName; the gamer's key-value
				// lastKeyName becomes currentContestName. The game makes the reward's transaction itself.
				case "ContestChangeReward":
				{
					long previous = Long(Get(Get(Domain(user, Str(Get(p, "globalDataDomain"))), "balance"), "JC" + Str(Get(p, "previousContestName"))));
					double ratio = Num(GlobalValue(Str(Get(p, "rewardKeyDomain")), Str(Get(p, "rewardKeyName"))));
					Child(Domain(user, Str(Get(p, "lastKeyDomain"))), "fs")[Str(Get(p, "lastKeyName")) ?? string.Empty] = contest;
					result["previousJC"] = Number(previous);
					result["rewardJC"] = Number((long)Math.Floor(previous * ratio));
					return result;
				}

				// ContestUserDream: the dream whose id is userChosenDream, found in the dreams key-value
				// (dreamsKeyDomain, dreamsKeyName), as the JSON text of a key-value read; no value when none has that id.
				case "ContestUserDream":
				{
					string dreams = Str(GlobalValue(Str(Get(p, "dreamsKeyDomain")), Str(Get(p, "dreamsKeyName"))));
					if (dreams == null)
						throw new BatchError("KeyNotFound", "No dreams key-value");
					JsonData dream = FindDream(JsonMapper.ToObject(dreams), Long(Get(p, "userChosenDream")));
					if (dream != null)
						result["value"] = dream.ToJson();
					return result;
				}

				// EndGame: records the score in the game's leaderboard scoreLeaderboard of the "private" domain
				// (where the game reads its leaderboards) and converts it to crystals with the
				// dorrolixCrystalsRate of the game named gameName in the games key-value (gamesKeyDomain,
				// gamesKeyName); the crystals are added to each currency of transactionFields in transactionDomain.
				// EndGameMultiplier also keeps the gamer's multiplier in the key-value playerCrystalMultiplier of
				// the "private" domain (where the game reads it): a round ended before its endBonusMultiplierTime
				// moves multiplierIndex one slot on (at most the last slot of the seed's "hooks" multipliers), any
				// other round (or the first) puts it back to slot 0. multiplier is that slot's value,
				// crystalsWonWithMultiplier = floor(crystals x multiplier), and crystalsWonTotal = crystals + that
				// is what the balance gets; endBonusMultiplierTime becomes now + the hooks' bonusSeconds and
				// lastEndGameTimestamp now. boosterDoubleCrystals is the doubleCrystals price of the "private"
				// boosters key-value.
				case "EndGame":
				case "EndGameMultiplier":
				{
					JsonData game = FindGame(Str(GlobalValue(Str(Get(p, "gamesKeyDomain")), Str(Get(p, "gamesKeyName")))), Str(Get(p, "gameName")));
					if (game == null)
						throw new BatchError("UnknownGame", "No game named " + Str(Get(p, "gameName")));
					long score = Long(Get(p, "score"));
					JsonData force = Get(p, "scoreForce");
					RecordScore("private", Str(Get(p, "scoreLeaderboard")), score, Str(Get(p, "scoreSort")), Str(Get(p, "scoreInfo")), force != null && force.IsBoolean && (bool)force);
					long crystals = (long)Math.Floor(score * Num(Get(game, "dorrolixCrystalsRate")));
					string fields = Str(Get(p, "transactionFields"));
					JsonData transaction = string.IsNullOrEmpty(fields) ? null : JsonMapper.ToObject(fields);
					if (name == "EndGame")
					{
						AddToBalance(user, Str(Get(p, "transactionDomain")), transaction, crystals);
						result["crystalsWon"] = Number(crystals);
						return result;
					}
					JsonData settings = Get(Get(seed, "hooks"), "EndGameMultiplier");
					JsonData multipliers = Get(settings, "multipliers") ?? Arr();
					JsonData fs = Child(Domain(user, "private"), "fs");
					JsonData multiplier = Get(fs, "playerCrystalMultiplier") ?? Obj();
					DateTime now = DateTime.UtcNow;
					string end = Str(Get(multiplier, "endBonusMultiplierTime"));
					int index = 0;
					if (!string.IsNullOrEmpty(end) && now < DateTime.Parse(end, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal))
						index = (int)Math.Min(Long(Get(multiplier, "multiplierIndex")) + 1, Math.Max(multipliers.Count - 1, 0));
					double factor = index < multipliers.Count ? Num(multipliers[index]) : 0;
					long bonus = (long)Math.Floor(crystals * factor);
					AddToBalance(user, Str(Get(p, "transactionDomain")), transaction, crystals + bonus);
					multiplier["multiplierIndex"] = index;
					multiplier["lastEndGameTimestamp"] = Iso(now);
					multiplier["endBonusMultiplierTime"] = Iso(now.AddSeconds(Num(Get(settings, "bonusSeconds"))));
					fs["playerCrystalMultiplier"] = multiplier;
					result["crystalsWonBase"] = Number(crystals);
					result["crystalsWonWithMultiplier"] = Number(bonus);
					result["crystalsWonTotal"] = Number(crystals + bonus);
					result["multiplier"] = factor;
					result["multipliers"] = multipliers;
					result["endBonusMultiplierTime"] = multiplier["endBonusMultiplierTime"];
					string boosters = Str(GlobalValue("private", "boosters"));
					result["boosterDoubleCrystals"] = Number(boosters == null ? 0 : Long(Get(JsonMapper.ToObject(boosters), "doubleCrystals")));
					result["playerCrystalMultiplier"] = multiplier;
					result["servertime"] = Iso(now);
					return result;
				}
			}
			return null;
		}

		static JsonData FindGame(string games, string name)
		{
			JsonData list = games == null ? null : JsonMapper.ToObject(games);
			for (int i = 0; list != null && list.IsArray && i < list.Count; i++)
				if (Str(Get(list[i], "name")) == name)
					return list[i];
			return null;
		}

		// Looks through the categories' "dreams" and sub-"categories".
		static JsonData FindDream(JsonData categories, long id)
		{
			for (int i = 0; categories != null && categories.IsArray && i < categories.Count; i++)
			{
				JsonData dreams = Get(categories[i], "dreams");
				for (int j = 0; dreams != null && dreams.IsArray && j < dreams.Count; j++)
					if (Get(dreams[j], "id") != null && Long(dreams[j]["id"]) == id)
						return dreams[j];
				JsonData found = FindDream(Get(categories[i], "categories"), id);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
