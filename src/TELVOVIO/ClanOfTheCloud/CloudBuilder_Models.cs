/*
 * Defines the payload shapes used by the rest of the program. Each nested model stores its fields
 * in CodeStage anti-cheat obscured types and can flatten them into a Dictionary<string,object> of
 * plain values. That dictionary can come from an instance, or from a static ToDictionary overload
 * that takes plain arguments and needs no instance. CarteFideliteDayKey, CheatDetectionProperty
 * and ContestKey can also extend a JSON array: LitJson parses the stored string into a model list,
 * the list is flattened back to dictionaries, new entries are added, and the whole array is
 * serialized again. No state is shared between calls; each one builds fresh dictionaries and
 * lists.
 */
namespace TELVOVIO.ClanOfTheCloud {
	/// <summary>
	/// Acts only as a container for the nested model classes. It has no fields or methods of its
	/// own, so callers reach each model as CloudBuilder_Models.&lt;Name&gt;.
	/// </summary>
	public class CloudBuilder_Models {
		#region Model Definition

		#region CarteFideliteDayKey

		/// <summary>
		/// Model with a single obscured int stored under the key "JC". It is the simplest of the
		/// three models that also carry JSON list helpers, and it shows the pattern ContestKey and
		/// CheatDetectionProperty repeat with more fields.
		/// </summary>
		public class CarteFideliteDayKey {
			/// <summary>
			/// Public so LitJson can fill it by name when JsonStringToModelList maps an array
			/// element onto this class.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt JC;

			public CarteFideliteDayKey() {
			}
			/// <summary>
			/// Builds a readable one-line description for logs. The obscured value is concatenated
			/// directly, so the text depends on the obscured type's own ToString.
			/// </summary>
			public override string ToString() {
				string returnString = "JC(dorrolixCrystals): " + JC;
				return returnString;
			}

			/// <summary>
			/// Flattens the instance into a new dictionary whose key matches the one written by the
			/// static overload and by ModelListToDictionaryList. Entries built either way can
			/// therefore be mixed in one JSON array.
			/// </summary>
			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The explicit int cast unwraps the obscured value, so the dictionary holds an
				// ordinary int that a serializer can write as a number rather than the wrapper
				// type.
				returnDictionary["JC"] = (int)JC;
				return returnDictionary;
			}

			/// <summary>
			/// Produces the same one-key layout straight from a plain int, for callers that only
			/// have the number. For example, passing 5 yields a dictionary of JC = 5, ready for
			/// AppendDictionaryToJsonString.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(int _dorrolixCrystals) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["JC"] = _dorrolixCrystals;
				return returnDictionary;
			}

			/// <summary>
			/// Parses a JSON array into model objects. When IsNullOrEmpty reports true, the mapper
			/// is skipped and a fresh empty list is returned, so callers can pass the optional
			/// default and still get a usable list.
			/// </summary>
			public static System.Collections.Generic.List<CarteFideliteDayKey> JsonStringToModelList(string _jsonString = null) {
				return (!_jsonString.IsNullOrEmpty()) ? LitJson.JsonMapper.ToObject<System.Collections.Generic.List<CarteFideliteDayKey>>(_jsonString) : new System.Collections.Generic.List<CarteFideliteDayKey>();
			}

			/// <summary>
			/// Joins every element's ToString into one debug line. A two-item list gives "ModelList
			/// &gt;&gt; CarteFideliteDayKey[0] {...}, CarteFideliteDayKey[1] {...}", and an empty
			/// list gives just the prefix. Reading Count on a null list throws
			/// NullReferenceException.
			/// </summary>
			public static string ModelListToString(System.Collections.Generic.List<CarteFideliteDayKey> _modelList)
			{
				string returnString = "ModelList >> ";
				for (int i = 0; i < _modelList.Count; i++) {
					// Adds the separator only before the second and later elements, so the output
					// has no trailing comma.
					if (i>0) { returnString += ", "; }
					returnString += "CarteFideliteDayKey[" + i + "] {" + _modelList[i] + "}";
				}
				return returnString;
			}

		#region Managing List

			/// <summary>
			/// Converts each model into its own new dictionary, in list order, with the obscured
			/// field unwrapped to int. This is the step that lets the append helpers re-serialize
			/// entries that were parsed back from JSON.
			/// </summary>
			public static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> ModelListToDictionaryList(System.Collections.Generic.List<CarteFideliteDayKey> _modelList) {
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> returnList = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>>();
				for (int i = 0; i < _modelList.Count; i++) {
					// A new dictionary per element is required: reusing one instance would make
					// every list entry point at the same object and end up holding the last
					// element's value.
					System.Collections.Generic.Dictionary<string,object> _initialDictionary = new System.Collections.Generic.Dictionary<string, object>();
					_initialDictionary["JC"] = (int)_modelList[i].JC;
					returnList.Add(_initialDictionary);
				}
				return returnList;
			}

			/// <summary>
			/// Appends one entry to a stored JSON array and returns the new JSON. For example, an
			/// existing array holding one entry with JC 5, plus a dictionary with JC 3, gives a
			/// two-element array with 5 first and 3 second. The appended dictionary is not checked,
			/// so its keys are written exactly as given.
			/// </summary>
			public static string AppendDictionaryToJsonString( System.Collections.Generic.Dictionary<string,object> _dictionary, string _jsonString = null) {
				System.Collections.Generic.List<CarteFideliteDayKey> list;
				// A null or empty starting string means "start a new array", so the result then
				// contains only the new entry.
				if (!_jsonString.IsNullOrEmpty()) { list = JsonStringToModelList(_jsonString); } else { list = new System.Collections.Generic.List<CarteFideliteDayKey>(); }
				// Existing entries go through the model type and back to dictionaries. They are
				// therefore rewritten with the keys ModelListToDictionaryList emits, not copied as
				// raw text, so any extra keys in the stored JSON are dropped.
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> dictList = ModelListToDictionaryList(list);
				dictList.Add(_dictionary);
				// LitJson serializes the list of dictionaries as an array of objects, one per
				// entry, in list order.
				return LitJson.JsonMapper.ToJson(dictList);
			}

			/// <summary>
			/// Does the same as AppendDictionaryToJsonString but adds several entries at once. The
			/// existing entries come first, followed by the new ones in the order given. An empty
			/// input list returns the existing entries re-serialized.
			/// </summary>
			public static string AppendDictionaryListToJsonString( System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> _dictionaryList, string _jsonString = null) {
				System.Collections.Generic.List<CarteFideliteDayKey> list;
				if (!_jsonString.IsNullOrEmpty()) { list = JsonStringToModelList(_jsonString); } else { list = new System.Collections.Generic.List<CarteFideliteDayKey>(); }
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> dictList = ModelListToDictionaryList(list);
				// AddRange keeps the caller's order. The dictionaries themselves are added by
				// reference, not copied, before serialization.
				dictList.AddRange(_dictionaryList);
				return LitJson.JsonMapper.ToJson(dictList);
			}
		#endregion

		}
		#endregion


		#region CheatDetectionProperty

		/// <summary>
		/// Model with four obscured string fields under the keys DT, GC, CT and SV. It carries the
		/// same JSON list helpers as CarteFideliteDayKey, so entries can be accumulated into one
		/// stored array.
		/// </summary>
		public class CheatDetectionProperty {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString DT;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString GC;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString CT;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString SV;

			public CheatDetectionProperty() {
			}
			public override string ToString() {
				// Each field is labelled with a longer name in the debug text. The dictionary keys
				// stay the two-letter names.
				string returnString = "DT(detectionTime): " + DT;
				returnString += ", GC(gameConcerned): " + GC;
				returnString += ", CT(cheatType): " + CT;
				returnString += ", SV(severity): " + SV;
				return returnString;
			}

			/// <summary>
			/// Flattens the four fields to plain strings via ToString, under the same keys that
			/// ModelListToDictionaryList writes with string casts.
			/// </summary>
			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["DT"] = DT.ToString();
				returnDictionary["GC"] = GC.ToString();
				returnDictionary["CT"] = CT.ToString();
				returnDictionary["SV"] = SV.ToString();
				return returnDictionary;
			}

			/// <summary>
			/// The argument order is the key order DT, GC, CT, SV. Swapping arguments at a call
			/// site silently stores values under the wrong keys, because every parameter is a
			/// string.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _detectionTime, string _gameConcerned, string _cheatType, string _severity) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["DT"] = _detectionTime;
				returnDictionary["GC"] = _gameConcerned;
				returnDictionary["CT"] = _cheatType;
				returnDictionary["SV"] = _severity;
				return returnDictionary;
			}

			/// <summary>
			/// Uses the same empty-input rule as the other list parsers: when IsNullOrEmpty reports
			/// true, the result is a fresh empty list and no parsing happens.
			/// </summary>
			public static System.Collections.Generic.List<CheatDetectionProperty> JsonStringToModelList(string _jsonString = null) {
				return (!_jsonString.IsNullOrEmpty()) ? LitJson.JsonMapper.ToObject<System.Collections.Generic.List<CheatDetectionProperty>>(_jsonString) : new System.Collections.Generic.List<CheatDetectionProperty>();
			}

			/// <summary>
			/// Same format as the other ModelListToString helpers, with this class name in each
			/// element label.
			/// </summary>
			public static string ModelListToString(System.Collections.Generic.List<CheatDetectionProperty> _modelList)
			{
				string returnString = "ModelList >> ";
				for (int i = 0; i < _modelList.Count; i++) {
					if (i>0) { returnString += ", "; }
					returnString += "CheatDetectionProperty[" + i + "] {" + _modelList[i] + "}";
				}
				return returnString;
			}

		#region Managing List

			/// <summary>
			/// Flattens each parsed model into a new dictionary with the four string keys,
			/// preserving list order. The append helpers rely on this to rebuild the existing
			/// array.
			/// </summary>
			public static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> ModelListToDictionaryList(System.Collections.Generic.List<CheatDetectionProperty> _modelList) {
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> returnList = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>>();
				for (int i = 0; i < _modelList.Count; i++) {
					System.Collections.Generic.Dictionary<string,object> _initialDictionary = new System.Collections.Generic.Dictionary<string, object>();
					// The string casts unwrap each obscured string to a plain string before it is
					// stored as an object value.
					_initialDictionary["DT"] = (string)_modelList[i].DT;
					_initialDictionary["GC"] = (string)_modelList[i].GC;
					_initialDictionary["CT"] = (string)_modelList[i].CT;
					_initialDictionary["SV"] = (string)_modelList[i].SV;
					returnList.Add(_initialDictionary);
				}
				return returnList;
			}

			/// <summary>
			/// Parses the stored array, flattens it, adds the one new dictionary at the end, and
			/// re-serializes. Starting from a null or empty string, the result holds a single
			/// entry.
			/// </summary>
			public static string AppendDictionaryToJsonString( System.Collections.Generic.Dictionary<string,object> _dictionary, string _jsonString = null) {
				System.Collections.Generic.List<CheatDetectionProperty> list;
				if (!_jsonString.IsNullOrEmpty()) { list = JsonStringToModelList(_jsonString); } else { list = new System.Collections.Generic.List<CheatDetectionProperty>(); }
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> dictList = ModelListToDictionaryList(list);
				dictList.Add(_dictionary);
				return LitJson.JsonMapper.ToJson(dictList);
			}

			/// <summary>
			/// Bulk form of the append. Existing entries keep their positions and the new
			/// dictionaries follow in the order supplied.
			/// </summary>
			public static string AppendDictionaryListToJsonString( System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> _dictionaryList, string _jsonString = null) {
				System.Collections.Generic.List<CheatDetectionProperty> list;
				if (!_jsonString.IsNullOrEmpty()) { list = JsonStringToModelList(_jsonString); } else { list = new System.Collections.Generic.List<CheatDetectionProperty>(); }
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> dictList = ModelListToDictionaryList(list);
				dictList.AddRange(_dictionaryList);
				return LitJson.JsonMapper.ToJson(dictList);
			}
		#endregion

		}
		#endregion


		#region ConfigsKey

		/// <summary>
		/// Model with one obscured string field and only the two ToDictionary forms. It has no JSON
		/// list helpers.
		/// </summary>
		public class ConfigsKey {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString appsflyer;

			public ConfigsKey() {
			}
			public override string ToString() {
				string returnString = "appsflyer: " + appsflyer;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The field name itself is used as the dictionary key, so renaming the field
				// changes the payload key as well.
				returnDictionary["appsflyer"] = appsflyer.ToString();
				return returnDictionary;
			}

			/// <summary>
			/// Builds the same one-key dictionary from a plain string, without creating an
			/// instance.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _appsflyer) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["appsflyer"] = _appsflyer;
				return returnDictionary;
			}
		}
		#endregion


		#region ContestKey

		/// <summary>
		/// Model with nine obscured string fields and two obscured int fields. It carries the full
		/// set of JSON list helpers used by the append methods.
		/// </summary>
		public class ContestKey {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString contestName;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString socialDream_id;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString titleLocalization;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString descriptionLocalization;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString mediaURL;
			/// <summary>
			/// The two int fields are obscured like the strings and are unwrapped with int casts
			/// wherever they are placed into a dictionary.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dreamValue;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dreamGoal;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString assoNom;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString assoURL;

			public ContestKey() {
			}
			/// <summary>
			/// Concatenates the fields into one comma-separated debug line, each prefixed with its
			/// field name.
			/// </summary>
			public override string ToString() {
				string returnString = "contestName: " + contestName;
				returnString += ", startDate: " + startDate;
				returnString += ", endDate: " + endDate;
				returnString += ", socialDream_id: " + socialDream_id;
				returnString += ", titleLocalization: " + titleLocalization;
				returnString += ", descriptionLocalization: " + descriptionLocalization;
				returnString += ", mediaURL: " + mediaURL;
				returnString += ", dreamGoal: " + dreamGoal;
				returnString += ", assoNom: " + assoNom;
				returnString += ", assoURL: " + assoURL;
				return returnString;
			}

			/// <summary>
			/// Flattens the instance to a dictionary keyed by field names. The strings go through
			/// ToString and dreamGoal is unwrapped with an int cast.
			/// </summary>
			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["contestName"] = contestName.ToString();
				returnDictionary["startDate"] = startDate.ToString();
				returnDictionary["endDate"] = endDate.ToString();
				returnDictionary["socialDream_id"] = socialDream_id.ToString();
				returnDictionary["titleLocalization"] = titleLocalization.ToString();
				returnDictionary["descriptionLocalization"] = descriptionLocalization.ToString();
				returnDictionary["mediaURL"] = mediaURL.ToString();
				returnDictionary["dreamGoal"] = (int)dreamGoal;
				returnDictionary["assoNom"] = assoNom.ToString();
				returnDictionary["assoURL"] = assoURL.ToString();
				return returnDictionary;
			}

			/// <summary>
			/// Takes the values as plain arguments in the same order the keys are written. The one
			/// int argument sits between the string arguments, so positional calls must keep that
			/// slot.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _contestName, string _startDate, string _endDate, string _socialDream_id, string _titleLocalization, string _descriptionLocalization, string _mediaURL, int _dreamGoal, string _assoNom, string _assoURL) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["contestName"] = _contestName;
				returnDictionary["startDate"] = _startDate;
				returnDictionary["endDate"] = _endDate;
				returnDictionary["socialDream_id"] = _socialDream_id;
				returnDictionary["titleLocalization"] = _titleLocalization;
				returnDictionary["descriptionLocalization"] = _descriptionLocalization;
				returnDictionary["mediaURL"] = _mediaURL;
				returnDictionary["dreamGoal"] = _dreamGoal;
				returnDictionary["assoNom"] = _assoNom;
				returnDictionary["assoURL"] = _assoURL;
				return returnDictionary;
			}

			/// <summary>
			/// Maps a JSON array onto ContestKey objects by field name. The same empty-input rule
			/// applies: a fresh empty list when IsNullOrEmpty reports true.
			/// </summary>
			public static System.Collections.Generic.List<ContestKey> JsonStringToModelList(string _jsonString = null) {
				return (!_jsonString.IsNullOrEmpty()) ? LitJson.JsonMapper.ToObject<System.Collections.Generic.List<ContestKey>>(_jsonString) : new System.Collections.Generic.List<ContestKey>();
			}

			/// <summary>
			/// Debug join of all elements, using "ContestKey[i]" labels and ", " between elements.
			/// </summary>
			public static string ModelListToString(System.Collections.Generic.List<ContestKey> _modelList)
			{
				string returnString = "ModelList >> ";
				for (int i = 0; i < _modelList.Count; i++) {
					if (i>0) { returnString += ", "; }
					returnString += "ContestKey[" + i + "] {" + _modelList[i] + "}";
				}
				return returnString;
			}

		#region Managing List

			/// <summary>
			/// Writes eleven keys per element, one for every declared field, including both int
			/// fields. Each value is cast to its plain type and each element gets its own
			/// dictionary.
			/// </summary>
			public static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> ModelListToDictionaryList(System.Collections.Generic.List<ContestKey> _modelList) {
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> returnList = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>>();
				for (int i = 0; i < _modelList.Count; i++) {
					System.Collections.Generic.Dictionary<string,object> _initialDictionary = new System.Collections.Generic.Dictionary<string, object>();
					_initialDictionary["contestName"] = (string)_modelList[i].contestName;
					_initialDictionary["startDate"] = (string)_modelList[i].startDate;
					_initialDictionary["endDate"] = (string)_modelList[i].endDate;
					_initialDictionary["socialDream_id"] = (string)_modelList[i].socialDream_id;
					_initialDictionary["titleLocalization"] = (string)_modelList[i].titleLocalization;
					_initialDictionary["descriptionLocalization"] = (string)_modelList[i].descriptionLocalization;
					_initialDictionary["mediaURL"] = (string)_modelList[i].mediaURL;
					_initialDictionary["dreamValue"] = (int)_modelList[i].dreamValue;
					_initialDictionary["dreamGoal"] = (int)_modelList[i].dreamGoal;
					_initialDictionary["assoNom"] = (string)_modelList[i].assoNom;
					_initialDictionary["assoURL"] = (string)_modelList[i].assoURL;
					returnList.Add(_initialDictionary);
				}
				return returnList;
			}

			/// <summary>
			/// Parses the stored array into models, flattens it with ModelListToDictionaryList,
			/// adds one new dictionary at the end, and serializes the list again as a JSON array.
			/// </summary>
			public static string AppendDictionaryToJsonString( System.Collections.Generic.Dictionary<string,object> _dictionary, string _jsonString = null) {
				System.Collections.Generic.List<ContestKey> list;
				if (!_jsonString.IsNullOrEmpty()) { list = JsonStringToModelList(_jsonString); } else { list = new System.Collections.Generic.List<ContestKey>(); }
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> dictList = ModelListToDictionaryList(list);
				dictList.Add(_dictionary);
				return LitJson.JsonMapper.ToJson(dictList);
			}

			/// <summary>
			/// Bulk append: the stored entries stay first and the supplied dictionaries follow in
			/// their original order.
			/// </summary>
			public static string AppendDictionaryListToJsonString( System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> _dictionaryList, string _jsonString = null) {
				System.Collections.Generic.List<ContestKey> list;
				if (!_jsonString.IsNullOrEmpty()) { list = JsonStringToModelList(_jsonString); } else { list = new System.Collections.Generic.List<ContestKey>(); }
				System.Collections.Generic.List<System.Collections.Generic.Dictionary<string,object>> dictList = ModelListToDictionaryList(list);
				dictList.AddRange(_dictionaryList);
				return LitJson.JsonMapper.ToJson(dictList);
			}
		#endregion

		}
		#endregion


		#region GodfatherRewardKey

		/// <summary>
		/// Has the same single-field layout and key as CarteFideliteDayKey, but offers only the
		/// ToDictionary forms, with no JSON list helpers.
		/// </summary>
		public class GodfatherRewardKey {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt JC;

			public GodfatherRewardKey() {
			}
			public override string ToString() {
				string returnString = "JC(dorrolixCrystals): " + JC;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The int cast unwraps the obscured value, so the dictionary carries a plain int.
				returnDictionary["JC"] = (int)JC;
				return returnDictionary;
			}

			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(int _dorrolixCrystals) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["JC"] = _dorrolixCrystals;
				return returnDictionary;
			}
		}
		#endregion


		#region ProfileProperty

		/// <summary>
		/// Model with eight obscured string fields. Both ToDictionary forms write all eight under
		/// their two-letter keys.
		/// </summary>
		public class ProfileProperty {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString RB;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString UE;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString PS;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString FN;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString LN;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString BD;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString LA;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString AV;

			public ProfileProperty() {
			}
			public override string ToString() {
				// The debug text pairs each two-letter key with a longer label. The dictionary
				// keys themselves remain the short names.
				string returnString = "RB(registerBy): " + RB;
				returnString += ", UE(email): " + UE;
				returnString += ", PS(pseudo): " + PS;
				returnString += ", FN(firstName): " + FN;
				returnString += ", LN(lastName): " + LN;
				returnString += ", BD(birthDate): " + BD;
				returnString += ", LA(lang): " + LA;
				returnString += ", AV(avatar): " + AV;
				return returnString;
			}

			/// <summary>
			/// Every field goes through ToString, so the dictionary holds eight plain strings keyed
			/// RB through AV in declaration order.
			/// </summary>
			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["RB"] = RB.ToString();
				returnDictionary["UE"] = UE.ToString();
				returnDictionary["PS"] = PS.ToString();
				returnDictionary["FN"] = FN.ToString();
				returnDictionary["LN"] = LN.ToString();
				returnDictionary["BD"] = BD.ToString();
				returnDictionary["LA"] = LA.ToString();
				returnDictionary["AV"] = AV.ToString();
				return returnDictionary;
			}

			/// <summary>
			/// Eight string parameters map positionally onto RB, UE, PS, FN, LN, BD, LA and AV. The
			/// compiler cannot catch a misordered call because all the types match.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _registerBy, string _email, string _pseudo, string _firstName, string _lastName, string _birthDate, string _lang, string _avatar) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["RB"] = _registerBy;
				returnDictionary["UE"] = _email;
				returnDictionary["PS"] = _pseudo;
				returnDictionary["FN"] = _firstName;
				returnDictionary["LN"] = _lastName;
				returnDictionary["BD"] = _birthDate;
				returnDictionary["LA"] = _lang;
				returnDictionary["AV"] = _avatar;
				return returnDictionary;
			}
		}
		#endregion

		#region CampaignProperty

		/// <summary>
		/// Model with two obscured string fields. It offers the two ToDictionary forms and a debug
		/// ToString.
		/// </summary>
		public class CampaignProperty {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString acquisitionChannel;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString mediaSource;

			public CampaignProperty() {
			}
			public override string ToString() {
				string returnString = "acquisition Channel :" + acquisitionChannel;
				returnString += ", mediaSource: " + mediaSource;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The keys are the field names written out literally, so they must be renamed by
				// hand if the fields change.
				returnDictionary["acquisitionChannel"] = acquisitionChannel.ToString();
				returnDictionary["mediaSource"] = mediaSource.ToString();
				return returnDictionary;
			}

			/// <summary>
			/// Builds the two-key dictionary from plain strings in the order the keys are listed.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _acquisitionChannel, string _mediaSource) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["acquisitionChannel"] = _acquisitionChannel;
				returnDictionary["mediaSource"] = _mediaSource;
				return returnDictionary;
			}
		}
		#endregion


		#region ScoreInfo

		/// <summary>
		/// Model with two obscured strings and one obscured long. It has no JSON list helpers.
		/// </summary>
		public class ScoreInfo {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString GC;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString UE;
			/// <summary>
			/// SC is a long rather than an int, so values above int.MaxValue are kept when it is
			/// flattened.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong SC;

			public ScoreInfo() {
			}
			public override string ToString() {
				string returnString = "GC(gameConcerned): " + GC;
				returnString += ", UE(userEmail): " + UE;
				returnString += ", SC(score): " + SC;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["GC"] = GC.ToString();
				returnDictionary["UE"] = UE.ToString();
				// The cast is to long, not int, so a score such as 3000000000 is carried without
				// overflow.
				returnDictionary["SC"] = (long)SC;
				return returnDictionary;
			}

			/// <summary>
			/// The static form takes a long for SC as well, matching the instance output type.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _gameConcerned, string _userEmail, long _score) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["GC"] = _gameConcerned;
				returnDictionary["UE"] = _userEmail;
				returnDictionary["SC"] = _score;
				return returnDictionary;
			}
		}
		#endregion


		#region CrystalMultiplier

		/// <summary>
		/// Model that pairs an obscured long with an obscured int. Both are unwrapped to plain
		/// numbers in the dictionary.
		/// </summary>
		public class CrystalMultiplier {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong lastEndGameTimestamp;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt multiplierIndex;

			public CrystalMultiplier() {
			}
			public override string ToString() {
				string returnString = "lastEndGameTimestamp: " + lastEndGameTimestamp;
				returnString += ", multiplierIndex: " + multiplierIndex;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The long cast keeps the full range of the timestamp field, so a large value is
				// not truncated to 32 bits.
				returnDictionary["lastEndGameTimestamp"] = (long)lastEndGameTimestamp;
				returnDictionary["multiplierIndex"] = (int)multiplierIndex;
				return returnDictionary;
			}

			/// <summary>
			/// Builds the same two-key dictionary from a plain long and a plain int.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(long _lastEndGameTimestamp, int _multiplierIndex) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["lastEndGameTimestamp"] = _lastEndGameTimestamp;
				returnDictionary["multiplierIndex"] = _multiplierIndex;
				return returnDictionary;
			}
		}
		#endregion

		#region DorrolixCrystalProgressByDream

		/// <summary>
		/// The only model here whose fields are ordinary, non-obscured types. It has no
		/// ToDictionary and offers only a debug ToString.
		/// </summary>
		public class DorrolixCrystalProgressByDream {
			public string crystalProgressText;
			public int dreamTokens;
			public int price;

			public DorrolixCrystalProgressByDream() {
			}
			/// <summary>
			/// Joins the text field and the two int fields into one line for logs.
			/// </summary>
			public override string ToString() {
				string returnString = "crystalProgressText: " + crystalProgressText;
				returnString += ", dreamTokens: " + dreamTokens;
				returnString += ", price: " + price;
				return returnString;
			}
		}
		#endregion


		#region TransactionDescription

		/// <summary>
		/// Model with four obscured string fields and four obscured int fields. The int fields are
		/// written under key names taken from AccountManager constants rather than literals, so the
		/// payload keys for those four follow whatever those constants hold.
		/// </summary>
		public class TransactionDescription {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString TT;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString GC;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString UE;
			/// <summary>
			/// BU is the only string field given an initializer: it starts from string.Empty, so
			/// ToDictionary has a value to read for it even if no caller assigns BU.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString BU = string.Empty;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BT;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EN;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EB;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt JC;

			public TransactionDescription() {
			}
			public override string ToString() {
				string returnString = "TT(transactionType): " + TT;
				returnString += ", GC(gameConcerned): " + GC;
				returnString += ", UE(userEmail): " + UE;
				returnString += ", BU(BostersUsed): " + BU;
				returnString += ", BT(boosterTokens): " + BT;
				returnString += ", EN(enerdjinns): " + EN;
				returnString += ", EB(enerdjinnsBonus): " + EB;
				returnString += ", JC(dorrolixCrystals): " + JC;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The string fields keep their two-letter names as keys.
				returnDictionary["TT"] = TT.ToString();
				returnDictionary["GC"] = GC.ToString();
				returnDictionary["UE"] = UE.ToString();
				returnDictionary["BU"] = BU.ToString();
				// The four int fields are unwrapped with int casts and stored under
				// AccountManager-provided key names. Changing one of those constants changes the
				// key used here and in the static overload together.
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestBoosterTokensName] = (int)BT;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestEnerdjinnsName] = (int)EN;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestEnerdjinnsBonusName] = (int)EB;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestDorrolixCrystalsName] = (int)JC;
				return returnDictionary;
			}

			/// <summary>
			/// Builds the same eight-key layout from plain values. The four strings come first,
			/// then the four ints in BT, EN, EB, JC order, each placed under the matching
			/// AccountManager key name.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _transactionType, string _gameConcerned, string _userEmail, string _boostersUsed, int _boosterTokens, int _enerdjinns, int _enerdjinnsBonus, int _dorrolixCrystals) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["TT"] = _transactionType;
				returnDictionary["GC"] = _gameConcerned;
				returnDictionary["UE"] = _userEmail;
				returnDictionary["BU"] = _boostersUsed;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestBoosterTokensName] = _boosterTokens;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestEnerdjinnsName] = _enerdjinns;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestEnerdjinnsBonusName] = _enerdjinnsBonus;
				returnDictionary[TELVOVIO.Engine.AccountManager.ContestDorrolixCrystalsName] = _dorrolixCrystals;
				return returnDictionary;
			}
		}
		#endregion


		#region BaseBalanceKey

		/// <summary>
		/// Model with two obscured ints, flattened under the literal keys BT and JC.
		/// </summary>
		public class BaseBalanceKey {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BT;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt JC;

			public BaseBalanceKey() {
			}
			public override string ToString() {
				string returnString = "BT(boosterTokens): " + BT;
				returnString += ", JC(dorrolixCrystals): " + JC;
				return returnString;
			}

			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				// The int casts unwrap both obscured values so the dictionary holds plain numbers.
				returnDictionary["BT"] = (int)BT;
				returnDictionary["JC"] = (int)JC;
				return returnDictionary;
			}

			/// <summary>
			/// Takes the two ints in BT, JC order and writes them under the same keys as the
			/// instance method.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(int _boosterTokens, int _dorrolixCrystals) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["BT"] = _boosterTokens;
				returnDictionary["JC"] = _dorrolixCrystals;
				return returnDictionary;
			}
		}
		#endregion

		#region UrlConfigKey

		/// <summary>
		/// Model with twelve obscured string fields, each written under a key identical to its
		/// field name.
		/// </summary>
		public class UrlConfigKey {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString publishDreamTicketsImage;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString publishGodfatherCodeImage;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexWebsite;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString webaccount;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexWebsiteFAQ;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexWebsiteGodfatherCode;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexWebsitePrivacyPolicy;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexWebsiteTermOfServices;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString clanOfTheCloudWebsite;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexLogs;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ralverexCrossLogin;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString cgu;

			/// <summary>
			/// Empty constructor; every field keeps its default until assigned directly or by a
			/// mapper.
			/// </summary>
			public UrlConfigKey() {

			}

			/// <summary>
			/// Concatenates all twelve fields, each prefixed with its field name, into one debug
			/// line.
			/// </summary>
			public override string ToString() {
				string returnString = "publishDreamTicketsImage: " + publishDreamTicketsImage;
				returnString += ", publishGodfatherCodeImage: " + publishGodfatherCodeImage;
				returnString += ", ralverexWebsite: " + ralverexWebsite;
				returnString += ", webaccount: " + webaccount;
				returnString += ", ralverexWebsiteFAQ: " + ralverexWebsiteFAQ;
				returnString += ", ralverexWebsiteGodfatherCode: " + ralverexWebsiteGodfatherCode;
				returnString += ", ralverexWebsitePrivacyPolicy: " + ralverexWebsitePrivacyPolicy;
				returnString += ", ralverexWebsiteTermOfServices: " + ralverexWebsiteTermOfServices;
				returnString += ", clanOfTheCloudWebsite: " + clanOfTheCloudWebsite;
				returnString += ", ralverexLogs: " + ralverexLogs;
				returnString += ", ralverexCrossLogin: " + ralverexCrossLogin;
				returnString += ", cgu: " + cgu;
				return returnString;
			}

			/// <summary>
			/// Flattens all twelve fields through ToString, so the dictionary has twelve string
			/// values keyed by field name.
			/// </summary>
			public System.Collections.Generic.Dictionary<string,object> ToDictionary() {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["publishDreamTicketsImage"] = publishDreamTicketsImage.ToString();
				returnDictionary["publishGodfatherCodeImage"] = publishGodfatherCodeImage.ToString();
				returnDictionary["ralverexWebsite"] = ralverexWebsite.ToString();
				returnDictionary["webaccount"] = webaccount.ToString();
				returnDictionary["ralverexWebsiteFAQ"] = ralverexWebsiteFAQ.ToString();
				returnDictionary["ralverexWebsiteGodfatherCode"] = ralverexWebsiteGodfatherCode.ToString();
				returnDictionary["ralverexWebsitePrivacyPolicy"] = ralverexWebsitePrivacyPolicy.ToString();
				returnDictionary["ralverexWebsiteTermOfServices"] = ralverexWebsiteTermOfServices.ToString();
				returnDictionary["clanOfTheCloudWebsite"] = clanOfTheCloudWebsite.ToString();
				returnDictionary["ralverexLogs"] = ralverexLogs.ToString();
				returnDictionary["ralverexCrossLogin"] = ralverexCrossLogin.ToString();
				returnDictionary["cgu"] = cgu.ToString();
				return returnDictionary;
			}

			/// <summary>
			/// Builds the dictionary from plain strings, writing one key per parameter in parameter
			/// order. With this many string parameters, named arguments keep call sites from
			/// shifting values onto the wrong keys.
			/// </summary>
			public static System.Collections.Generic.Dictionary<string,object> ToDictionary(string _publishDreamTicketsImage, string _publishGodfatherCodeImage, string _ralverexWebsite, string _ralverexWebsiteFAQ, string _ralverexWebsiteGodfatherCode, string _ralverexWebsitePrivacyPolicy, string _ralverexWebsiteTermOfServices, string _clanOfTheCloudWebsite, string _ralverexLogs, string _ralverexCrossLogin, string _cgu) {
				System.Collections.Generic.Dictionary<string,object> returnDictionary = new System.Collections.Generic.Dictionary<string, object>();
				returnDictionary["publishDreamTicketsImage"] = _publishDreamTicketsImage;
				returnDictionary["publishGodfatherCodeImage"] = _publishGodfatherCodeImage;
				returnDictionary["ralverexWebsite"] = _ralverexWebsite;
				returnDictionary["ralverexWebsiteFAQ"] = _ralverexWebsiteFAQ;
				returnDictionary["ralverexWebsiteGodfatherCode"] = _ralverexWebsiteGodfatherCode;
				returnDictionary["ralverexWebsitePrivacyPolicy"] = _ralverexWebsitePrivacyPolicy;
				returnDictionary["ralverexWebsiteTermOfServices"] = _ralverexWebsiteTermOfServices;
				returnDictionary["clanOfTheCloudWebsite"] = _clanOfTheCloudWebsite;
				returnDictionary["ralverexLogs"] = _ralverexLogs;
				returnDictionary["ralverexCrossLogin"] = _ralverexCrossLogin;
				returnDictionary["cgu"] = _cgu;
				return returnDictionary;
			}
		}
		#endregion

		#endregion
	}
}
