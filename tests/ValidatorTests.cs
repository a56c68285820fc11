/*
 * Feeds keys one at a time into TMP input validators through Type, which starts from empty text
 * and caret 0 and returns the text, with the final caret as out. The phone validator formats ten
 * digits into a bracketed number and refuses a letter, and the digit validator keeps only digits.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class ValidatorTests : GameTest
{
    private static string Type(TMP_InputValidator validator, string keys, out int pos)
    {
        string text = "";
        pos = 0;
        foreach (char c in keys)
        {
            // Each call may rewrite the text and move the caret, so both are passed by ref and
            // carried into the next key.
            validator.Validate(ref text, ref pos, c);
        }
        return text;
    }

    [Fact]
    public void PhoneNumberIsFormattedAsItIsTyped()
    {
        TMP_PhoneNumberValidator validator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();

        Assert.Equal("(555) 123-4567", Type(validator, "5551234567", out int pos));
        Assert.Equal(14, pos);
        string text = "(555";
        int caret = 4;
        // A letter returns the null char and leaves the text and its 4-character prefix unchanged.
        Assert.Equal('\0', validator.Validate(ref text, ref caret, 'x'));
        Assert.Equal("(555", text);
    }

    [Fact]
    public void DigitValidatorTakesDigitsOnly()
    {
        TMP_DigitValidator validator = ScriptableObject.CreateInstance<TMP_DigitValidator>();

        Assert.Equal("42", Type(validator, "4a2-", out int pos));
        Assert.Equal(2, pos);
    }
}
