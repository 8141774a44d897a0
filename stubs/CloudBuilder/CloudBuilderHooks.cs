/*
 * Stand-in for the game's backend server: the server-side hooks that CUser_Batch (and a login's
 * "thenBatch" option) run by name, with the parameters that CloudBuilder_BatchModels.cs builds.
 * Each applies the plainest rule that uses its inputs, said above it; nothing more is computed.
 */
using System;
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
				// EndGameMultiplier does the same and applies no multiplier: its table and the price of
				// doubling the crystals are the seed's "hooks" settings.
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
					AddToBalance(user, Str(Get(p, "transactionDomain")), string.IsNullOrEmpty(fields) ? null : JsonMapper.ToObject(fields), crystals);
					if (name == "EndGame")
					{
						result["crystalsWon"] = Number(crystals);
						return result;
					}
					JsonData settings = Get(Get(seed, "hooks"), "EndGameMultiplier");
					result["crystalsWonBase"] = Number(crystals);
					result["crystalsWonWithMultiplier"] = 0;
					result["crystalsWonTotal"] = Number(crystals);
					result["multiplier"] = 0.0;
					result["multipliers"] = Get(settings, "multipliers") ?? Arr();
					result["endBonusMultiplierTime"] = string.Empty;
					result["boosterDoubleCrystals"] = Number(Long(Get(settings, "boosterDoubleCrystals")));
					JsonData multiplier = Obj();
					multiplier["multiplierIndex"] = 0;
					multiplier["lastEndGameTimestamp"] = Now();
					multiplier["endBonusMultiplierTime"] = string.Empty;
					result["playerCrystalMultiplier"] = multiplier;
					result["servertime"] = Now();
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
