// Stand-ins for I2 Localization (namespace I2.Loc): LocalizationManager, ScriptLocalization and the
// Localize component. Terms are looked up in the language source of the current language; no
// translations are written here, so a term that no source holds is shown as itself.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>The language source: language -> term -> text (empty).</summary>
        internal static readonly Dictionary<string, Dictionary<string, string>> Source = new Dictionary<string, Dictionary<string, string>>();
    }

    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            Dictionary<string, string> terms;
            string text;
            if (term != null && LocalizationManager.Source.TryGetValue(LocalizationManager.CurrentLanguage, out terms) && terms.TryGetValue(term, out text))
                return text;
            return term;
        }
    }

    /// <summary>Shows its term, localized, on the UILabel of its object.</summary>
    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm = "";

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            SetTerm(primary, null);
        }

        /// <summary>The secondary term (the font in I2) changes nothing here.</summary>
        public void SetTerm(string primary, string secondary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            UILabel label = GetComponent<UILabel>();
            if (label != null) label.text = ScriptLocalization.Get(mTerm);
        }
    }
}
