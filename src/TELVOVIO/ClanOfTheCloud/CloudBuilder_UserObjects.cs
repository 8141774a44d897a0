/*
 * Holds result objects for user account operations such as email and password changes, key-value
 * reads and writes, godfather links, network login, session resume, profile and property updates,
 * and transactions. Each class stores its values in obscured types from the imported anti-cheat
 * namespace, and nearly all carry an _error and an _httpcode next to their payload. Three classes
 * extend OutlineJson and one extends BalanceJson, so they reuse those base fields. Each ToString
 * builds one log line that starts with a "User_" tag, then the payload, then _error and _httpcode.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.ClanOfTheCloud
{
	/// <summary>
	/// The outer class has no fields or methods of its own; it only groups the nested result types
	/// under one name.
	/// </summary>
	public class CloudBuilder_UserObjects
	{
		#region UserObjects
		/// <summary>
		/// ChangeEmailResult has the same shape as ChangePasswordResult, KeyValueWriteResult,
		/// LinkResult, MailPasswordResult, SetGodfatherResult, SetPropertyResult and UnlinkResult:
		/// an obscured done value plus _error and _httpcode, printed in that order.
		/// </summary>
		public class ChangeEmailResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			/// <summary>
			/// Because _error and _httpcode are ObscuredInt rather than int, the string
			/// concatenations in ToString depend on the obscured type's own string conversion.
			/// </summary>
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				// The string is grown with += one field at a time, so the field order here is the
				// order in the log line.
				string _data = "User_ChangeEmailResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class ChangePasswordResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_ChangePasswordResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;

				return _data;
			}
		}

		public class GetGodchildrenResult
		{
			/// <summary>
			/// The godchildren and customData arrays are printed one after the other, each under
			/// its own null check.
			/// </summary>
			public CloudBuilder_Objects.UserProfileJson[] godchildren;
			public CloudBuilder_BatchObjects.CustomDataProfileJson[] customData;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_GetGodchildrenResult >> ";
				// A null godchildren array prints nothing for this part, and a null customData
				// array likewise prints nothing.
				if (godchildren != null)
				{
					for (int i = 0; i < godchildren.Length; ++i)
					{
						if (i > 0)
							_data += ", ";
						// Commas go only between godchild entries, because of the i > 0 test,
						// while every customData entry starts with ", ". For two godchildren and
						// one customData the output is "Godchild[0] {..}, Godchild[1] {..},
						// CustomData[0] {..},_error: ..".
						_data += "Godchild[" + i + "] {" + godchildren[i] + "}";
					}
				}
				if (customData != null)
				{
					for (int i = 0; i < customData.Length; ++i)
						_data += ", CustomData[" + i + "] {" + customData[i] + "}";
				}
				// The single comma is added only if at least one array is non-null; when both are
				// null the line goes straight from the tag to "_error: ".
				if (godchildren != null || customData != null)
					_data += ",";
				_data += "_error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class GetGodfatherResult
		{
			public CloudBuilder_Objects.UserProfileJson godfather;
			public CloudBuilder_BatchObjects.CustomDataProfileJson[] customData;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_GetGodfatherResult >> ";
				// Nothing checks godfather for null here; concatenating a null reference gives an
				// empty string in C#, so a missing godfather prints as "Godfather {}".
				_data += "Godfather {" + godfather + "}";
				if (customData != null)
				{
					for (int i = 0; i < customData.Length; ++i)
						_data += ", CustomData[" + i + "] {" + customData[i] + "}";
				}
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class GetGodfatherCodeResult
		{
			/// <summary>
			/// Unlike the done-style results, the payload here is an ObscuredString, printed as is.
			/// </summary>
			public ObscuredString godfathercode;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_GetGodfatherCodeResult >> ";
				_data += "godfathercode: " + godfathercode;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class GetPropertiesResult
		{
			/// <summary>
			/// GetPropertiesResult and GetPropertyResult have the same fields and print the same
			/// way; only their tag text differs.
			/// </summary>
			public CloudBuilder_Objects.PropertiesJson properties;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_GetPropertiesResult >> ";
				_data += "Properties {" + properties + "}";
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class GetPropertyResult
		{
			public CloudBuilder_Objects.PropertiesJson properties;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_GetPropertyResult >> ";
				_data += "Properties {" + properties + "}";
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class KeyValueReadResult
		{
			// ObscuredTypes
			public ObscuredString value;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_KeyValueReadResult >> ";
				_data += "result: " + value;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class KeyValueWriteResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_KeyValueWriteResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class LinkResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_LinkResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		/// <summary>
		/// Network, profile, devices, tokens, links, domains and the rest come from the OutlineJson
		/// base; this class adds only _error and _httpcode.
		/// </summary>
		public class LoginNetworkResult : CloudBuilder_Objects.OutlineJson
		{
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_LoginNetworkResult >> ";
				_data += "network: " + this.network;
				_data += ", networkid: " + this.networkid;
				// Both timestamps are printed twice, first as the raw stored string and then in
				// parentheses as the value CloudBuilderManager.IsoStringToDateTime returns for it.
				_data += ", registerTime: " + this.registerTime + " (" + CloudBuilderManager.IsoStringToDateTime(this.registerTime) + ")";
				_data += ", registerBy: " + this.registerBy;
				// Each base array (games, devices, tokens, domains, customData) is null-checked
				// before its loop, so a missing array leaves no entry in the line.
				if (games != null)
				{
					for (int i = 0; i < games.Length; ++i)
						_data += ", Game[" + i + "] {" + games[i] + "}";
				}
				_data += ", Profile {" + profile + "}";
				if (devices != null)
				{
					for (int i = 0; i < devices.Length; ++i)
						_data += ", Device[" + i + "] {" + devices[i] + "}";
				}
				if (tokens != null)
				{
					for (int i = 0; i < tokens.Length; ++i)
						_data += ", Token[" + i + "] {" + tokens[i] + "}";
				}
				_data += ", Links {" + links + "}";
				if (domains != null)
				{
					for (int i = 0; i < domains.Length; ++i)
						_data += ", Domain[" + i + "] {" + domains[i] + "}";
				}
				_data += ", servertime: " + this.servertime + " (" + CloudBuilderManager.IsoStringToDateTime(this.servertime) + ")";
				_data += ", gamer_id: " + this.gamer_id;
				_data += ", gamer_secret: " + this.gamer_secret;
				// passwordChanged is printed in this class but not in ResumeSessionResult, which
				// otherwise prints the same base fields.
				_data += ", passwordChanged: " + passwordChanged;
				if (customData != null)
				{
					for (int i = 0; i < customData.Length; ++i)
						_data += ", CustomData[" + i + "] {" + customData[i] + "}";
				}
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class LogoutResult
		{
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_LogoutResult >> ";
				// The line has no payload, so it reads "User_LogoutResult >> , _error: .." with
				// the leading comma straight after the tag.
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class MailPasswordResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_MailPasswordResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class OutlineResult
		{
			/// <summary>
			/// OutlineResult wraps an OutlineJson as a member instead of inheriting from it, so
			/// every field is reached through outline.
			/// </summary>
			public CloudBuilder_Objects.OutlineJson outline;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_OutlineResult >> ";
				// A null outline skips every outline field; the output is then just the tag
				// followed by ", _error: .." and ", _httpcode: ..".
				if (outline != null)
				{
				_data += "network: " + this.outline.network;
				_data += ", networkid: " + this.outline.networkid;
				_data += ", registerTime: " + this.outline.registerTime + " (" + CloudBuilderManager.IsoStringToDateTime(this.outline.registerTime) + ")";
				_data += ", registerBy: " + this.outline.registerBy;
				if (outline.games != null)
				{
					for (int i = 0; i < outline.games.Length; ++i)
						_data += ", Game[" + i + "] {" + outline.games[i] + "}";
				}
				_data += ", Profile {" + outline.profile + "}";
				if (outline.devices != null) {
					for (int i = 0; i < outline.devices.Length; ++i)
						_data += ", Device[" + i + "] {" + outline.devices [i] + "}";
				}
				if (outline.tokens != null) {
					for (int i = 0; i < outline.tokens.Length; ++i)
						_data += ", Token[" + i + "] {" + outline.tokens [i] + "}";
				}
				_data += ", Links {" + outline.links + "}";
				if (outline.domains != null)
				{
					for (int i = 0; i < outline.domains.Length; ++i)
						_data += ", Domain[" + i + "] {" + outline.domains[i] + "}";
				}
				_data += ", servertime: " + this.outline.servertime + " (" + CloudBuilderManager.IsoStringToDateTime(this.outline.servertime) + ")";
				// Only gamer_id is printed at the end of the outline block; the gamer_secret and
				// customData parts printed by the inheriting classes do not appear here.
				_data += ", gamer_id: " + this.outline.gamer_id;
				}
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		/// <summary>
		/// PublishResult has no _httpcode field, so its line ends after _error.
		/// </summary>
		public class PublishResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;

			public override string ToString()
			{
				string _data = "User_PublishResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				return _data;
			}
		}

		/// <summary>
		/// ResumeSessionResult prints the same OutlineJson fields as LoginNetworkResult, in the
		/// same order, but without passwordChanged.
		/// </summary>
		public class ResumeSessionResult : CloudBuilder_Objects.OutlineJson
		{
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_ResumeSessionResult >> ";
				_data += "network: " + this.network;
				_data += ", networkid: " + this.networkid;
				_data += ", registerTime: " + this.registerTime + " (" + CloudBuilderManager.IsoStringToDateTime(this.registerTime) + ")";
				_data += ", registerBy: " + this.registerBy;
				if (games != null)
				{
					for (int i = 0; i < games.Length; ++i)
						_data += ", Game[" + i + "] {" + games[i] + "}";
				}
				_data += ", Profile {" + profile + "}";
				if (devices != null)
				{
					for (int i = 0; i < devices.Length; ++i)
						_data += ", Device[" + i + "] {" + devices[i] + "}";
				}
				if (tokens != null)
				{
					for (int i = 0; i < tokens.Length; ++i)
						_data += ", Token[" + i + "] {" + tokens[i] + "}";
				}
				_data += ", Links {" + links + "}";
				if (domains != null)
				{
					for (int i = 0; i < domains.Length; ++i)
						_data += ", Domain[" + i + "] {" + domains[i] + "}";
				}
				_data += ", servertime: " + this.servertime + " (" + CloudBuilderManager.IsoStringToDateTime(this.servertime) + ")";
				_data += ", gamer_id: " + this.gamer_id;
				_data += ", gamer_secret: " + this.gamer_secret;
				if (customData != null)
				{
					for (int i = 0; i < customData.Length; ++i)
						_data += ", CustomData[" + i + "] {" + customData[i] + "}";
				}
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class SetGodfatherResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_SetGodfatherResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class SetProfileResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			/// <summary>
			/// SetProfileResult also carries the returned profile as a ProfileJson, yet ToString
			/// prints only done, _error and _httpcode.
			/// </summary>
			public CloudBuilder_Objects.ProfileJson profile;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_SetProfileResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class SetPropertyResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_SetPropertyResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		/// <summary>
		/// The balance values come from the BalanceJson base; each one is printed with the label
		/// text written beside it.
		/// </summary>
		public class TransactionResult : CloudBuilder_Objects.BalanceJson
		{
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_TransactionResult >> ";
				// The first balance entry starts with ", ", so the line reads
				// "User_TransactionResult >> , BT(boosterTokens): ..".
				_data += ", BT(boosterTokens): " + this.BT;
				_data += ", EN(enerdjinns): " + this.EN;
				_data += ", EB(enerdjinnsBonus): " + this.EB;
				_data += ", JC(dorrolixCrystals): " + this.JC;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		public class UnlinkResult
		{
			// ObscuredTypes
			public ObscuredInt done;
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_UnlinkResult >> ";
				_data += "done: " + done;
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}

		/// <summary>
		/// UserExistResult extends OutlineJson with its own _id and networksecret fields, both
		/// obscured strings.
		/// </summary>
		public class UserExistResult : CloudBuilder_Objects.OutlineJson
		{
			public ObscuredString _id;
			public ObscuredString networksecret;
			// ObscuredTypes
			public ObscuredInt _error;
			public ObscuredInt _httpcode;

			public override string ToString()
			{
				string _data = "User_UserExistResult >> ";
				// This line prints _id and networksecret along with the outline fields up to
				// links; domains, servertime, gamer_id and customData are not included.
				_data += "_id: " + this._id;
				_data += ", network: " + this.network;
				_data += ", networkid: " + this.networkid;
				_data += ", networksecret: " + this.networksecret;
				_data += ", registerTime: " + this.registerTime + " (" + CloudBuilderManager.IsoStringToDateTime(this.registerTime) + ")";
				_data += ", registerBy: " + this.registerBy;
				if (games != null)
				{
					for (int i = 0; i < games.Length; ++i)
						_data += ", Game[" + i + "] {" + games[i] + "}";
				}
				_data += ", Profile {" + profile + "}";
				if (devices != null)
				{
					for (int i = 0; i < devices.Length; ++i)
						_data += ", Device[" + i + "] {" + devices[i] + "}";
				}
				if (tokens != null)
				{
					for (int i = 0; i < tokens.Length; ++i)
						_data += ", Token[" + i + "] {" + tokens[i] + "}";
				}
				_data += ", Links {" + links + "}";
				_data += ", _error: " + this._error;
				_data += ", _httpcode: " + _httpcode;
				return _data;
			}
		}
		#endregion
	}
}
