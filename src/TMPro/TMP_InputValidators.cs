/*
 * Input validators for TMP input fields. One accepts digits only; the other formats digits as a
 * phone number like (123) 456-7890 and moves the caret past the added symbols.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TMPro
{
	[Serializable]
	public class TMP_DigitValidator : TMP_InputValidator
	{
		public override char Validate(ref string text, ref int pos, char ch)
		{
			// Digits are appended and the caret is advanced; any other character returns '\0',
			// which rejects it.
			if (ch >= '0' && ch <= '9')
			{
				text += ch;
				pos += 1;
				return ch;
			}
			return '\0';
		}
	}
	[Serializable]
	public class TMP_PhoneNumberValidator : TMP_InputValidator
	{
		public override char Validate(ref string text, ref int pos, char ch)
		{
			Debug.Log("Trying to validate...");

			if (ch < '0' || ch > '9')
				return '\0';

			int length = text.Length;
			// Every case sets pos, but only the case equal to the current length appends, so pos
			// ends at the value from the last case reached.
			for (int i = 0; i < length + 1; i++)
			{
				switch (i)
				{
					case 0:
						if (i == length)
							text = "(" + ch;
						pos = 2;
						break;
					case 1:
						if (i == length)
							text += ch;
						pos = 2;
						break;
					case 2:
						if (i == length)
							text += ch;
						pos = 3;
						break;
					// Example: "(12" plus 3 reaches case 3, giving "(123) " and pos 6. At 14 or
					// more characters nothing is appended.
					case 3:
						if (i == length)
							text = text + ch + ") ";
						pos = 6;
						break;
					case 4:
						if (i == length)
							text = text + ") " + ch;
						pos = 7;
						break;
					case 5:
						if (i == length)
							text = text + " " + ch;
						pos = 7;
						break;
					case 6:
						if (i == length)
							text += ch;
						pos = 7;
						break;
					case 7:
						if (i == length)
							text += ch;
						pos = 8;
						break;
					case 8:
						if (i == length)
							text = text + ch + "-";
						pos = 10;
						break;
					case 9:
						if (i == length)
							text = text + "-" + ch;
						pos = 11;
						break;
					case 10:
						if (i == length)
							text += ch;
						pos = 11;
						break;
					case 11:
						if (i == length)
							text += ch;
						pos = 12;
						break;
					case 12:
						if (i == length)
							text += ch;
						pos = 13;
						break;
					case 13:
						if (i == length)
							text += ch;
						pos = 14;
						break;
				}
			}
			return ch;
		}
	}
}
