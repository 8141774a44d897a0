/*
 * Stand-in for the game's backend server: the answer to each call of the native CloudBuilder
 * library, in the JSON shapes that src/TELVOVIO/ClanOfTheCloud/*Objects.cs parse, computed from
 * the request and the stored state (see CloudBuilderServer.cs). Errors carry the names the scripts
 * test. Calls the game never makes (matches, tribes, binaries, achievements) answer an error.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace CloudBuilderStub
{
	public static unsafe partial class CloudBuilderServer
	{
		static IntPtr Handle(string call, Args a)
		{
			JsonData user = User();
			switch (call)
			{
				// ---- CClan ----
				case "CClan_Setup":
					answers.Enqueue(delegate { setup = true; });
					Answer(call, Obj());
					break;
				case "CClan_isSetup":
					return setup ? 1 : 0;
				case "CClan_isUserLogged":
					return user != null ? 1 : 0;
				case "CClan_Ping":
					if (PingsUnanswered)
					{
						Error(call, "ConnectionFailed", "The server cannot be reached");
						break;
					}
					JsonData ping = Obj();
					ping["version"] = "1";
					ping["utc"] = Now();
					Answer(call, ping);
					break;
				case "CClan_Suspend":
				case "CClan_Resume":
					break;
				case "CClan_Terminate":
					answers.Clear();
					setup = false;
					break;

				// ---- CUser: sessions ----
				case "CUser_LoginAnonymous":
					session = NewUser("anonymous", null, null)["gamer_id"].ToString();
					Answer(call, Outline(User(), null, null));
					break;
				case "CUser_LoginNetwork":
					LoginNetwork(call, a.J(0));
					break;
				case "CUser_ResumeSession":
				{
					JsonData config = a.J(0);
					JsonData found = Get(state["users"], Str(Get(config, "id")) ?? string.Empty);
					if (found == null || Str(found["gamer_secret"]) != Str(Get(config, "secret")))
						Error(call, "BadGamerID", "No gamer with this id and secret");
					else
						LoggedIn(call, found, config);
					break;
				}
				case "CUser_Logout":
					session = null;
					Answer(call, Obj());
					break;
				case "CUser_UserExist":
				{
					JsonData found = FindUser(a.S(1), a.S(0));
					if (found == null)
						Error(call, "BadGamerID", "No gamer with this identifier");
					else
					{
						JsonData exist = Obj();
						exist["_id"] = found["gamer_id"];
						foreach (string key in new[] { "network", "networkid", "registerTime" })
							exist[key] = found[key];
						exist["profile"] = PublicUser(found)["profile"];
						Answer(call, exist);
					}
					break;
				}
				case "CUser_MailPassword":
				{
					JsonData mail = a.J(0);
					JsonData found = FindUser("email", Str(Get(mail, "email")));
					if (found == null)
						Error(call, "BadGamerID", "No gamer with this email");
					else
					{
						// No mail is sent: the short code that restores the account is kept in the state file and printed.
						found["restoreCode"] = random.Next(100000, 1000000).ToString();
						Console.Error.WriteLine("[CloudBuilder stand-in] mail to " + Str(Get(mail, "email")) + ": " + Str(Get(mail, "title")) + " / code " + found["restoreCode"]);
						Answer(call, Done(1));
					}
					break;
				}
				case "CUser_ChangePassword":
					if (NeedUser(call, user))
					{
						user["password"] = a.S(0);
						Answer(call, Done(1));
					}
					break;
				case "CUser_ChangeEmail":
					if (NeedUser(call, user))
					{
						if (FindUser("email", a.S(0)) != null)
							Error(call, "UserExists", "This email is already used");
						else
						{
							if (Str(user["network"]) == "email")
								user["networkid"] = a.S(0);
							Child(user, "profile")["email"] = a.S(0);
							Answer(call, Done(1));
						}
					}
					break;
				case "CUser_SetProfile":
					if (NeedUser(call, user))
					{
						JsonData fields = a.J(0);
						foreach (string key in fields.Keys)
							Child(user, "profile")[key] = fields[key];
						JsonData result = Done(1);
						result["profile"] = user["profile"];
						Answer(call, result);
					}
					break;
				case "CUser_GetProfile":
					if (NeedUser(call, user))
						Answer(call, Copy(user["profile"]));
					break;
				case "CUser_Link":
					// No sign-in service can be had here, so no account of the network can be linked.
					Error(call, "BadToken", "No " + a.S(0) + " session");
					break;
				case "CUser_Unlink":
					if (NeedUser(call, user))
					{
						Remove(Child(user, "links"), a.S(0));
						Answer(call, Done(1));
					}
					break;
				case "CUser_Publish":
					if (NeedUser(call, user))
					{
						// Nothing is posted to any social network in this stub: the message is
						// only written to standard error and the call answers done 1, while the
						// CloudBuilder library publishes it on the named network.
						Console.Error.WriteLine("[CloudBuilder stand-in] publish on " + a.S(0) + ": " + a.S(1));
						Answer(call, Done(1));
					}
					break;
				case "CUser_Outline":
					if (NeedUser(call, user))
					{
						JsonData result = Obj();
						result["outline"] = Outline(user, null, null);
						Answer(call, result);
					}
					break;

				// ---- CUser: key-values, properties, balances ----
				case "CUser_KeyValueRead":
				case "CUser_KeyValueWrite":
				case "CUser_KeyValueDelete":
					if (NeedUser(call, user, call == "CUser_KeyValueDelete" ? null : a.S(0)))
						UserKeyValue(call, user, a.S(0));
					break;
				case "CUser_SetProperties":
				case "CUser_SetProperty":
				case "CUser_GetProperties":
				case "CUser_GetProperty":
				case "CUser_DeleteProperty":
					if (NeedUser(call, user))
						Property(call, user, a);
					break;
				case "CUser_Balance":
					if (NeedUser(call, user))
						Answer(call, Copy(Child(Domain(user, a.S(0)), "balance")));
					break;
				case "CUser_Transaction":
					if (NeedUser(call, user))
					{
						JsonData config = a.J(0);
						string domain = Str(Get(config, "domain"));
						AddToBalance(user, domain, Get(config, "transaction"), 0);
						Answer(call, Copy(Child(Domain(user, domain), "balance")));
					}
					break;

				// ---- CUser: godfathers ----
				case "CUser_GetGodfatherCode":
					if (NeedUser(call, user))
					{
						JsonData result = Obj();
						result["godfathercode"] = GodfatherCode(user, a.S(0));
						Answer(call, result);
					}
					break;
				case "CUser_SetGodfather":
					if (NeedUser(call, user))
						SetGodfather(call, user, a.S(0), a.J(1));
					break;
				case "CUser_GetGodfather":
					if (NeedUser(call, user))
					{
						JsonData godfather = Get(state["users"], Str(Get(Domain(user, a.S(0)), "godfather")) ?? string.Empty);
						if (godfather == null)
							Error(call, "NoGodfather", "This gamer has no godfather");
						else
						{
							JsonData result = Obj();
							result["godfather"] = PublicUser(godfather);
							result["customData"] = CustomData(new[] { Str(godfather["gamer_id"]) });
							Answer(call, result);
						}
					}
					break;
				case "CUser_GetGodchildren":
					if (NeedUser(call, user))
					{
						JsonData result = Obj();
						result["godchildren"] = Arr();
						var ids = new List<string>();
						JsonData children = Get(Domain(user, a.S(0)), "godchildren");
						for (int i = 0; children != null && i < children.Count; i++)
						{
							ids.Add(Str(children[i]));
							result["godchildren"].Add(PublicUser(state["users"][Str(children[i])]));
						}
						result["customData"] = CustomData(ids);
						Answer(call, result);
					}
					break;

				// ---- CUser: batches (the hooks of the server) ----
				case "CUser_Batch":
					if (NeedUser(call, user, a.S(0)))
					{
						JsonData hook = a.J(0);
						try
						{
							JsonData result = Batch(user, Str(Get(hook, "name")), a.J(1));
							if (result == null)
								Error(call, "HookError", "No hook named " + Str(Get(hook, "name")), a.S(0));
							else
								Answer(call, result, a.S(0));
						}
						catch (BatchError e)
						{
							Error(call, e.Name, e.Message, a.S(0));
						}
					}
					break;

				// ---- CUser: synchronous getters ----
				case "CUser_GetDisplayName":
					return ReturnString(call, user == null ? null : Str(Get(user["profile"], "displayName")));
				case "CUser_GetGamerID":
					return ReturnString(call, session);
				case "CUser_GetMail":
					return ReturnString(call, user == null ? null : Str(Get(user["profile"], "email")));
				// These three calls are ignored in this stub, so no gamer event or push
				// notification ever reaches the game, while the CloudBuilder library delivers the
				// gamer's events to the registered listener.
				case "CUser_RegisterEventListener":
				case "CUser_UnregisterEventListener":
				case "CUser_RegisterForNotification":
					break;

				// ---- CGame ----
				case "CGame_KeyValueRead":
				{
					JsonData config = a.J(0);
					JsonData value = GlobalValue(Str(Get(config, "domain")), Str(Get(config, "key")));
					if (value == null)
						Error(call, "KeyNotFound", "Key not found", a.S(0));
					else
					{
						JsonData result = Obj();
						result["value"] = value;
						Answer(call, result, a.S(0));
					}
					break;
				}
				case "CGame_Score":
					if (NeedUser(call, user))
						Answer(call, RecordScore(a.S(5), a.S(1), a.L(0), a.S(2), a.S(3), a.B(4)));
					break;
				case "CGame_GetRank":
				{
					var board = Ranking(a.S(2), a.S(1));
					int rank = 1;
					foreach (var entry in board)
						if (Better(Long(entry.Value["score"]), a.L(0), Str(entry.Value["order"])))
							rank++;
					JsonData result = Obj();
					result["rank"] = rank;
					Answer(call, result);
					break;
				}
				case "CGame_BestHighScore":
					if (NeedUser(call, user))
					{
						int count = Math.Max(1, a.I(0)), page = Math.Max(1, a.I(1));
						Answer(call, Board(a.S(2), a.S(3), (page - 1) * count, count, page));
					}
					break;
				case "CGame_CenteredScore":
					if (NeedUser(call, user))
					{
						var board = Ranking(a.S(2), a.S(1));
						int index = board.FindIndex(entry => entry.Key == session);
						int count = Math.Max(1, a.I(0));
						if (index < 0)
							Error(call, "MissingScore", "This gamer has no score in " + a.S(1));
						else
						{
							int first = Math.Max(0, index - count / 2);
							Answer(call, Board(a.S(1), a.S(2), first, count, first / count + 1));
						}
					}
					break;
				case "CGame_UserBestScores":
					if (NeedUser(call, user))
						Answer(call, Leaderboards(a.S(0), null, session));
					break;

				// ---- CStoreManager ----
				case "CStoreManager_FetchProductInformation":
				{
					// The product list is a copy of the seed's store products in this stub, with
					// their prices as the seed holds them, while the CloudBuilder store manager
					// also asks the platform's app store for each product's details.
					JsonData result = Obj();
					result["products"] = Copy(Get(Get(seed, "store"), "products"));
					Answer(call, result);
					break;
				}
				case "CStoreManager_LaunchPurchase":
					if (NeedUser(call, user))
						Purchase(call, user, Str(Get(a.J(0), "productId")));
					break;
				case "CStoreManager_GetPurchaseHistory":
					if (NeedUser(call, user))
					{
						JsonData result = Obj();
						result["purchases"] = Arr();
						for (int i = 0; i < state["purchases"].Count; i++)
							if (Str(state["purchases"][i]["gamer_id"]) == session)
								result["purchases"].Add(state["purchases"][i]["purchase"]);
						Answer(call, result);
					}
					break;

				default:
					// Matches, tribes, binaries, achievements, events: the game makes none of these calls.
					if (callbacks.ContainsKey(call + "Done"))
						Error(call, "NotAvailable", "Not available in the stand-in", call.Contains("Binary") || call == "CGame_Batch" ? a.S(0) : null);
					break;
			}
			return IntPtr.Zero;
		}

		static bool NeedUser(string call, JsonData user, string param = null)
		{
			if (user == null)
				Error(call, "NotLoggedIn", "No gamer is logged in", param);
			return user != null;
		}

		static JsonData Done(int done)
		{
			JsonData result = Obj();
			result["done"] = done;
			return result;
		}

		static JsonData Copy(JsonData value)
		{
			return value == null ? Obj() : JsonMapper.ToObject(value.ToJson());
		}

		// ---- users and logins ----------------------------------------------------------------

		static JsonData NewUser(string network, string networkId, string password)
		{
			JsonData user = Obj();
			string id = NewId(24);
			user["gamer_id"] = id;
			user["gamer_secret"] = NewId(40);
			user["network"] = network;
			user["networkid"] = networkId ?? id;
			user["password"] = password ?? string.Empty;
			user["registerTime"] = Now();
			JsonData profile = Child(user, "profile");
			profile["email"] = network == "email" ? networkId : string.Empty;
			profile["displayName"] = string.Empty;
			profile["lang"] = string.Empty;
			Child(user, "links");
			Child(user, "domains");
			state["users"][id] = user;
			return user;
		}

		static JsonData FindUser(string network, string networkId)
		{
			foreach (string id in state["users"].Keys)
			{
				JsonData user = state["users"][id];
				if (Str(user["network"]) == network && Str(user["networkid"]) == networkId)
					return user;
			}
			return null;
		}

		static void LoginNetwork(string call, JsonData config)
		{
			string network = Str(Get(config, "network")), id = Str(Get(config, "id")), secret = Str(Get(config, "secret"));
			JsonData user;
			if (network == "email")
			{
				user = FindUser(network, id);
				JsonData prevent = Get(Get(config, "options"), "preventRegistration");
				if (user == null && prevent != null && prevent.IsBoolean && (bool)prevent)
				{
					Error(call, "BadGamerID", "No gamer with this email");
					return;
				}
				if (user == null)
					user = NewUser(network, id, secret);
				else if (Str(user["password"]) != secret)
				{
					Error(call, "BadToken", "Wrong email or password");
					return;
				}
			}
			else if (network == "restore")
			{
				// secret is "shortcode:newpassword", the code being the one MailPassword gave.
				string[] parts = (secret ?? string.Empty).Split(new[] { ':' }, 2);
				user = null;
				foreach (string gamer in state["users"].Keys)
					if (parts.Length == 2 && parts[0].Length > 0 && Str(Get(state["users"][gamer], "restoreCode")) == parts[0])
						user = state["users"][gamer];
				if (user == null)
				{
					Error(call, "BadToken", "Unknown or used short code");
					return;
				}
				user["password"] = parts[1];
				user["restoreCode"] = string.Empty;
			}
			else
			{
				// A social network's token comes from its sign-in service, which cannot be had here.
				Error(call, "BadToken", "No " + network + " session");
				return;
			}
			LoggedIn(call, user, config);
		}

		// Opens the session and answers the login, with the result of the "thenBatch" hook of the options as customData.
		static void LoggedIn(string call, JsonData user, JsonData config)
		{
			session = Str(user["gamer_id"]);
			JsonData result = Outline(user, null, null);
			JsonData thenBatch = Get(Get(config, "options"), "thenBatch");
			if (thenBatch != null)
			{
				try
				{
					JsonData customData = Batch(user, Str(Get(thenBatch, "name")), Get(thenBatch, "params") ?? Obj());
					if (customData != null)
						result["customData"] = customData;
				}
				catch (BatchError e)
				{
					Console.Error.WriteLine("[CloudBuilder stand-in] thenBatch " + Str(Get(thenBatch, "name")) + ": " + e.Message);
				}
			}
			Answer(call, result);
		}

		// The gamer as OutlineJson reads it; with a contest name, its domains are seen for that contest (ContestView).
		static JsonData Outline(JsonData user, string contest, string globalDomain)
		{
			JsonData outline = Obj();
			foreach (string key in new[] { "network", "networkid", "registerTime" })
				outline[key] = user[key];
			// The outline's games, devices and tokens are always empty arrays in this stub,
			// whatever the gamer has done, while the CloudBuilder server lists the gamer's games,
			// devices and push tokens there.
			outline["games"] = Arr();
			outline["profile"] = Copy(user["profile"]);
			outline["devices"] = Arr();
			outline["tokens"] = Arr();
			outline["links"] = Copy(Get(user, "links"));
			outline["domains"] = Domains(user, contest, globalDomain);
			outline["servertime"] = Now();
			outline["gamer_id"] = user["gamer_id"];
			outline["gamer_secret"] = user["gamer_secret"];
			outline["passwordChanged"] = 0;
			return outline;
		}

		static JsonData Domains(JsonData user, string contest, string globalDomain)
		{
			var names = new List<string>(Child(user, "domains").Keys);
			foreach (string name in new[] { "private", globalDomain })
				if (name != null && !names.Contains(name))
					names.Add(name);
			JsonData domains = Arr();
			foreach (string name in names)
			{
				JsonData stored = Domain(user, name);
				JsonData domain = Obj();
				domain["domain"] = name;
				domain["balance"] = ContestView(Get(stored, "balance"), contest);
				domain["fs"] = ContestView(Get(stored, "fs"), contest);
				JsonData relations = Obj();
				// Friends and blacklist are always empty in this stub, which keeps no friend
				// relations; the CloudBuilder server fills them from the gamer's friends and
				// blacklisted gamers of the domain.
				relations["friends"] = Arr();
				relations["blacklist"] = Arr();
				relations["godchildren"] = Get(stored, "godchildren") ?? Arr();
				if (Get(stored, "godfather") != null)
					relations["godfather"] = stored["godfather"];
				if (Get(stored, "godfatherCode") != null)
					relations["godfatherCode"] = stored["godfatherCode"];
				domain["relations"] = relations;
				domain["lb"] = Leaderboards(name, contest, Str(user["gamer_id"]));
				domain["properties"] = Get(stored, "properties") ?? Obj();
				domains.Add(domain);
			}
			return domains;
		}

		// The entries named after a contest ("JC" + name, "chosenDream" + name) are seen under their
		// name without the contest, as the game reads them (JC, chosenDream): the same naming as AccountManager's Contest*Name.
		static JsonData ContestView(JsonData entries, string contest)
		{
			JsonData view = Obj();
			if (entries == null)
				return view;
			foreach (string key in entries.Keys)
				view[key] = entries[key];
			if (!string.IsNullOrEmpty(contest))
				foreach (string key in entries.Keys)
					if (key.Length > contest.Length && key.EndsWith(contest, StringComparison.Ordinal))
						view[key.Substring(0, key.Length - contest.Length)] = entries[key];
			return view;
		}

		static JsonData PublicUser(JsonData user)
		{
			JsonData result = Obj();
			result["gamer_id"] = user["gamer_id"];
			JsonData profile = Obj();
			foreach (string key in new[] { "displayName", "lang", "avatar" })
				if (Get(user["profile"], key) != null)
					profile[key] = user["profile"][key];
			result["profile"] = profile;
			return result;
		}

		// The "profile" property of each gamer, which the game attaches to leaderboards and godfathers.
		static JsonData CustomData(IEnumerable<string> gamerIds)
		{
			JsonData result = Arr();
			foreach (string id in gamerIds)
			{
				JsonData domains = Get(Get(state["users"], id), "domains");
				if (domains == null)
					continue;
				foreach (string name in domains.Keys)
				{
					JsonData properties = Get(domains[name], "properties");
					if (Get(properties, "profile") != null)
					{
						JsonData item = Obj();
						item["gamer_id"] = id;
						item["properties"] = properties;
						result.Add(item);
						break;
					}
				}
			}
			return result;
		}

		// ---- key-values, properties, balances ------------------------------------------------

		static void UserKeyValue(string call, JsonData user, string configText)
		{
			JsonData config = string.IsNullOrEmpty(configText) ? Obj() : JsonMapper.ToObject(configText);
			JsonData fs = Child(Domain(user, Str(Get(config, "domain"))), "fs");
			string key = Str(Get(config, "key")) ?? string.Empty;
			if (call == "CUser_KeyValueRead")
			{
				if (Get(fs, key) == null)
					Error(call, "KeyNotFound", "Key not found", configText);
				else
				{
					JsonData result = Obj();
					result["value"] = fs[key];
					Answer(call, result, configText);
				}
			}
			else if (call == "CUser_KeyValueWrite")
			{
				fs[key] = Get(config, "data");
				Answer(call, Done(1), configText);
			}
			else
			{
				Remove(fs, key);
				Answer(call, Done(1));
			}
		}

		static void Property(string call, JsonData user, Args a)
		{
			string domain = call == "CUser_GetProperties" ? a.S(0) : a.S(1);
			JsonData properties = Child(Domain(user, domain), "properties");
			JsonData result = Obj();
			switch (call)
			{
				case "CUser_SetProperties":
					JsonData fields = a.J(0);
					foreach (string key in fields.Keys)
						properties[key] = fields[key];
					result = Done(1);
					break;
				case "CUser_SetProperty":
					JsonData property = a.J(0);
					properties[Str(Get(property, "key")) ?? string.Empty] = Get(property, "value");
					result = Done(1);
					break;
				case "CUser_GetProperties":
					result["properties"] = properties;
					break;
				case "CUser_GetProperty":
					result["properties"] = Obj();
					if (Get(properties, a.S(0)) != null)
						result["properties"][a.S(0)] = properties[a.S(0)];
					break;
				case "CUser_DeleteProperty":
					Remove(properties, a.S(0));
					result = Done(1);
					break;
			}
			Answer(call, result);
		}

		// Adds each delta of fields (plus extra) to the currencies of the domain.
		static void AddToBalance(JsonData user, string domain, JsonData fields, long extra)
		{
			if (domain == null || fields == null || !fields.IsObject)
				return;
			JsonData balance = Child(Domain(user, domain), "balance");
			foreach (string currency in fields.Keys)
				balance[currency] = Number(Long(Get(balance, currency)) + Long(fields[currency]) + extra);
			Domain(user, domain)["lastTx"] = Now();
		}

		// ---- godfathers ----------------------------------------------------------------------

		static string GodfatherCode(JsonData user, string domain)
		{
			JsonData stored = Domain(user, domain);
			if (Get(stored, "godfatherCode") == null)
			{
				const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
				char[] code = new char[6];
				for (int i = 0; i < code.Length; i++)
					code[i] = letters[random.Next(letters.Length)];
				stored["godfatherCode"] = new string(code);
			}
			return Str(stored["godfatherCode"]);
		}

		// options: { domain, reward: { currentContestName, rewardsKeyDomain, rewardsKeyName, transactionDomain, ... } }.
		// The godfather gets the reward that the key-value rewardsKeyName holds ({ JC }), in his
		// "JC" + currentContestName currency of transactionDomain.
		static void SetGodfather(string call, JsonData user, string code, JsonData options)
		{
			string domain = Str(Get(options, "domain")) ?? "private";
			JsonData godfather = null;
			foreach (string id in state["users"].Keys)
				if (id != session && Str(Get(Get(Get(state["users"][id], "domains"), domain), "godfatherCode")) == code)
					godfather = state["users"][id];
			if (godfather == null || string.IsNullOrEmpty(code))
			{
				Error(call, "unknownGodfatherCode", "No gamer has this godfather code");
				return;
			}
			if (Get(Domain(user, domain), "godfather") != null)
			{
				Answer(call, Done(0));
				return;
			}
			Domain(user, domain)["godfather"] = godfather["gamer_id"];
			JsonData children = Get(Domain(godfather, domain), "godchildren");
			if (children == null)
				Domain(godfather, domain)["godchildren"] = children = Arr();
			children.Add(session);
			JsonData reward = Get(options, "reward");
			string rewardText = Str(GlobalValue(Str(Get(reward, "rewardsKeyDomain")), Str(Get(reward, "rewardsKeyName"))));
			if (reward != null && rewardText != null)
			{
				JsonData fields = Obj();
				fields["JC" + Str(Get(reward, "currentContestName"))] = Long(Get(JsonMapper.ToObject(rewardText), "JC"));
				AddToBalance(godfather, Str(Get(reward, "transactionDomain")), fields, 0);
			}
			Answer(call, Done(1));
		}

		// ---- scores --------------------------------------------------------------------------

		static bool Better(long score, long than, string order)
		{
			return order == "lowtohigh" ? score < than : score > than;
		}

		// The scores of a leaderboard, best first (the earlier first on a tie), by gamer_id.
		static List<KeyValuePair<string, JsonData>> Ranking(string domain, string mode)
		{
			var list = new List<KeyValuePair<string, JsonData>>();
			JsonData board = Get(Get(state["scores"], domain ?? string.Empty), mode ?? string.Empty);
			if (board != null)
				foreach (string id in board.Keys)
					list.Add(new KeyValuePair<string, JsonData>(id, board[id]));
			list.Sort((x, y) =>
			{
				long a = Long(x.Value["score"]), b = Long(y.Value["score"]);
				if (a != b)
					return Better(a, b, Str(x.Value["order"])) ? -1 : 1;
				return string.CompareOrdinal(Str(x.Value["timestamp"]), Str(y.Value["timestamp"]));
			});
			return list;
		}

		// A score is kept when it is the gamer's first, a better one, or when force is set.
		static JsonData RecordScore(string domain, string mode, long score, string order, string info, bool force)
		{
			JsonData board = Child(Child(state["scores"], domain ?? "private"), mode ?? string.Empty);
			JsonData old = Get(board, session);
			JsonData result = Done(0);
			if (old == null || force || Better(score, Long(old["score"]), order))
			{
				JsonData entry = Obj();
				entry["score"] = score;
				entry["info"] = info ?? string.Empty;
				entry["order"] = order ?? "hightolow";
				entry["timestamp"] = Now();
				board[session] = entry;
				result["done"] = 1;
			}
			result["rank"] = Ranking(domain ?? "private", mode).FindIndex(e => e.Key == session) + 1;
			return result;
		}

		static JsonData ScoreItem(JsonData entry, int rank)
		{
			JsonData item = Obj();
			foreach (string key in new[] { "timestamp", "score", "info", "order" })
				item[key] = entry[key];
			item["rank"] = rank;
			return item;
		}

		// The gamer's score in each leaderboard of the domain; the contest's leaderboard is seen as "LB".
		static JsonData Leaderboards(string domain, string contest, string gamerId)
		{
			JsonData result = Obj();
			JsonData boards = Get(state["scores"], domain);
			if (boards != null)
				foreach (string mode in boards.Keys)
				{
					int index = Ranking(domain, mode).FindIndex(e => e.Key == gamerId);
					if (index >= 0)
						result[mode == contest ? "LB" : mode] = ScoreItem(boards[mode][gamerId], index + 1);
				}
			return result;
		}

		// One page of a leaderboard: { mode: { maxpage, page, rankOfFirst, scores }, customData }, the mode first.
		static JsonData Board(string mode, string domain, int first, int count, int page)
		{
			var board = Ranking(domain, mode);
			JsonData scores = Arr();
			var ids = new List<string>();
			for (int i = first; i < board.Count && i < first + count; i++)
			{
				JsonData score = Obj();
				score["rank"] = i + 1;
				score["gamer_id"] = board[i].Key;
				JsonData gamer = Get(state["users"], board[i].Key);
				score["profile"] = gamer == null ? Obj() : PublicUser(gamer)["profile"];
				score["score"] = ScoreItem(board[i].Value, i + 1);
				scores.Add(score);
				ids.Add(board[i].Key);
			}
			JsonData result = Obj();
			JsonData leaderboard = Obj();
			leaderboard["maxpage"] = (board.Count + count - 1) / count;
			leaderboard["page"] = page;
			leaderboard["rankOfFirst"] = first + 1;
			leaderboard["scores"] = scores;
			result[mode ?? string.Empty] = leaderboard;
			result["customData"] = CustomData(ids);
			return result;
		}

		// ---- store ---------------------------------------------------------------------------

		// Unpaid unless a test set PurchasesArePaid; a paid product adds its "reward" to the gamer's "private" balance.
		static void Purchase(string call, JsonData user, string productId)
		{
			JsonData products = Get(Get(seed, "store"), "products");
			JsonData product = null;
			for (int i = 0; products != null && i < products.Count; i++)
				if (Str(Get(products[i], "productId")) == productId)
					product = products[i];
			if (product == null)
			{
				Error(call, "UnknownProduct", "No product " + productId);
				return;
			}
			if (!PurchasesArePaid)
			{
				Error(call, "PurchaseNotPaid", "The purchase was not paid");
				return;
			}
			AddToBalance(user, "private", Get(product, "reward"), 0);
			JsonData purchase = Obj();
			purchase["store"] = "stand-in";
			purchase["dateTime"] = Now();
			purchase["currency"] = Get(product, "currency");
			purchase["productId"] = productId;
			// The store transaction id is a random 16-character id made here, not one issued by an
			// app store as in a CloudBuilder purchase.
			purchase["storeTransactionId"] = NewId(16);
			purchase["price"] = Get(product, "price");
			JsonData record = Obj();
			record["gamer_id"] = session;
			record["purchase"] = purchase;
			state["purchases"].Add(record);
			JsonData validation = Obj();
			validation["ok"] = 1;
			validation["repeated"] = 0;
			validation["purchase"] = purchase;
			JsonData result = Obj();
			result["validation"] = validation;
			Answer(call, result);
		}
	}
}
