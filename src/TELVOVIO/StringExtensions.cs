using System;

namespace TELVOVIO
{ 
	public static class StringExtensions
	{
		public static string Format(this string _this, params object[] _args)
		{
			return string.Format(_this, _args);
		}

		public static bool IsNullOrEmpty(this string _this)
		{
			return string.IsNullOrEmpty(_this);
		}

		public static string RemoveStart(this string _this, string _prefix, StringComparison _comparisonType = StringComparison.CurrentCulture)
		{
			if (!_this.StartsWith(_prefix, _comparisonType))
			{
				return _this;
			}

			// Matching uses the given comparison, which is the current culture by default. Without
			// a match the string is returned unchanged.
			return _this.Substring(_prefix.Length);
		}

		public static string RemoveEnd(this string _this, string _suffix, StringComparison _comparisonType = StringComparison.CurrentCulture)
		{
			if (!_this.EndsWith(_suffix, _comparisonType))
			{
				return _this;
			}

			return _this.Substring(0, _this.Length - _suffix.Length);
		}

		public static string FillWithZeros(this string _this, int _nb)
		{
			if(_this.Length == _nb) return _this;

			string t_result = _this;

			// Prepends '0' until the length reaches _nb, so "7" with 2 becomes "07". Longer
			// strings are returned as they are.
			while(t_result.Length < _nb)
				t_result = 0 + t_result;

			return t_result;
		}

		// A countdown as MM:SS, the hours before them once an hour or more is left.
		public static string ToCountdown(this TimeSpan _this)
		{
			// One hour, five minutes and three seconds gives "1:05:03". The hour part uses
			// TotalHours, so 25 hours shows "25:" with no day field.
			return (_this.TotalHours >= 1 ? ((int)_this.TotalHours).ToString() + ":" : string.Empty) + _this.Minutes.ToString().FillWithZeros(2) + ":" + _this.Seconds.ToString().FillWithZeros(2);
		}


		public static string MakeThousandSeparations(this string _this)
		{
			string t_result = string.Empty;
			int t_index = 0;
			
			for(int i = _this.Length-1; i >= 0; i--)
			{
				// A space goes before every third character counted from the right: "1234567"
				// becomes "1 234 567".
				if(t_index % 3 == 0 && t_index != 0)
					t_result = " " + t_result;
				t_result = _this[i] + t_result;
				t_index++;
			}
			
			return t_result;
		}

		public static string RemoveThousandSeparation(this string _this)
		{
			// Removes both no-break spaces and plain spaces, so text grouped with either can be
			// parsed back.
			return _this.Replace("\u00a0", string.Empty).Replace(" ", string.Empty);
		}

		public static string FromLiteral(this string inputString) 
		{
			string t_result = string.Empty;
			
			for(int t_i = 0; t_i < inputString.Length; t_i++) 
			{
				// A backslash in the last position is copied as is. An unknown escape falls
				// through, so the backslash is kept and the next character is handled on the next
				// pass.
				if(inputString[t_i] == '\\' && t_i + 1 < inputString.Length) 
				{
					char t_current = inputString[t_i + 1];
					switch(t_current)
					{
						case 'a':
							t_result += '\a';
							t_i++;
							continue;
						case 'b':
							t_result += '\b';
							t_i++;
							continue;
						case 'f':
							t_result += '\f';
							t_i++;
							continue;
						case 'r':
							t_result += '\r';
							t_i++;
							continue;
						case 't':
							t_result += '\t';
							t_i++;
							continue;
						case 'v':
							t_result += '\v';
							t_i++;
							continue;
					}
					switch(t_current) 
					{
						case '"':
							t_result += '\"';
							t_i++;
							continue;
						case '\\':
							t_result += '\\';
							t_i++;
							continue;
						case 'n':
							t_result += '\n';
							t_i++;
							continue;
						case '0':
							t_result += '\0';
							t_i++;
							continue;
						case 'u':
							ushort t_code;
							if(t_i + 5 < inputString.Length && ushort.TryParse(inputString.Substring(t_i + 2, 4), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out t_code))
							{
								t_result += (char)t_code;
								t_i += 5;
								continue;
							}
							break;
					}
				}

				t_result += inputString[t_i];
			}
			
			return t_result;
		}
		
		public static string ToLiteral(this string inputString) 
		{
			string t_result = string.Empty;
			
			for(int t_i = 0; t_i < inputString.Length; t_i++) 
			{
				switch(inputString[t_i]) 
				{
					case '"':
					case '\\':
						t_result += '\\';
						t_result += inputString[t_i];
						break;
					case '\a':
						t_result += @"\a";
						break;
					case '\x8' :
						t_result += @"\b";
						break;
					case '\f':
						t_result += @"\f";
						break;
					case '\n':
						t_result += @"\n";
						break;
					case '\r':
						t_result += @"\r";
						break;
					case '\t':
						t_result += @"\t";
						break;
					case '\v':
						t_result += @"\v";
						break;
					case '\0':
						t_result += @"\0"; //null character
						break;
					default:
						if(inputString[t_i] >= ' ' && inputString[t_i] <= '~') 
						{
							t_result += inputString[t_i];
						} 
						else 
						{
							t_result += @"\u" + new string(IntToHexadecimal(inputString[t_i]));
						}
						break;
				}
			}
			
			return t_result;
		}
		
		/// <summary>
		/// Writes the low 16 bits as four uppercase hex digits, most significant first: 233 gives
		/// "00E9".
		/// </summary>
		private static char[] IntToHexadecimal(int number)
		{		
			char[] t_hexNumbers = new char[4];
			
			int t_remainder;
			
			for(int t_i = 0; t_i < 4; t_i++)
			{
				t_remainder = number % 16;
				if(t_remainder < 10)
				{
					t_hexNumbers[3 - t_i] =(char)(48 + t_remainder);
				}
				else
				{
					t_hexNumbers[3 - t_i] =(char)(65 +(t_remainder - 10)); 
				}
				number = number >> 4;
			}
			
			return t_hexNumbers;
		}
	}
}
