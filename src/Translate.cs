using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Text lookup in the production data's translation table for the chosen language.
/// </summary>
public class Translate
{
    /// <summary>
    /// The key may start with "@" and may carry its placeholders after it as a '#'-separated
    /// chain, "key#@name#value#@other#value#"; pairs passes more as "@name", value. Each "@name" in
    /// the text is replaced by its value. A key with no text gives the key itself.
    /// </summary>
    public static string T(string key, params object[] pairs)
    {
        string[] pieces = key.TrimStart('@').Split('#');
        List<object> values = new List<object>();
        for (int i = 1; i + 1 < pieces.Length; i += 2)
        {
            values.Add(pieces[i]);
            values.Add(pieces[i + 1]);
        }
        values.AddRange(pairs);

        string text;
        if (!RSProductionData.Get().translationDict.TryGetValue(pieces[0], out text) || string.IsNullOrEmpty(text))
        {
            text = pieces[0];
        }
        for (int i = 0; i + 1 < values.Count; i += 2)
        {
            text = text.Replace(Convert.ToString(values[i], CultureInfo.InvariantCulture), Convert.ToString(values[i + 1], CultureInfo.InvariantCulture));
        }
        return text;
    }
}
