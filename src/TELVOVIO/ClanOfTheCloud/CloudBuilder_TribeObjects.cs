/*
 * Holds the result of listing network friends: an array of FriendJson plus the shared _error and
 * _httpcode codes, with a ToString for debug output.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.ClanOfTheCloud
{
  public class CloudBuilder_TribeObjects
  {
    //User_GetNetworkFriendsResult
    public class ListNetworkFriendsResult
    {
      public CloudBuilder_Objects.FriendJson[] friends;
      public ObscuredInt _error;
      public ObscuredInt _httpcode;

      public override string ToString()
      {
        string _str = "Tribe_ListNetworkFriendsResult >> ";
        if (friends != null)
        {
          for (int i = 0; i < friends.Length; i++)
          {
            _str += ", Friend[" + i + "] {" + friends[i] + "}";
          }
        }
        _str += ", _error: " + _error;
        _str += ", _httpcode: " + _httpcode;
        return _str;
      }
    };
  }
}
