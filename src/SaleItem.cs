/*
 * Holds one store item as deserialized by Newtonsoft.Json, plus computed properties the store
 * screens filter and display by. The JsonIgnore members are never serialized: Type parses
 * item_code into SaleType, IsNew and Highlight look for keywords in the current language, and
 * Promo turns advertisement_type into display text. Each of the first three caches its result in a
 * backing field.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Newtonsoft.Json;

public class SaleItem
{
    public int id { get; set; }
    public string sku { get; set; }
    public string localized_name { get; set; }
    public Dictionary<string, float> prices { get; set; }
    public string default_currency { get; set; }
    public bool enabled { get; set; }
    public bool disposable { get; set; }
    public List<int> groups { get; set; }
    public float virtual_currency_price { get; set; }
    public string advertisement_type { get; set; }

    public string item_code { get; set; }
    public Dictionary<string, string> name { get; set; }
    public Dictionary<string, string> description { get; set; }
    public string item_type { get; set; }
    public int expiration { get; set; }
    public string image_url { get; set; }
    public Dictionary<string, List<string>> keywords { get; set; }


    [JsonIgnore]
    private SaleType _type = SaleType.None;
    [JsonIgnore]
    public SaleType Type
    {
        get
        {
            if (_type == SaleType.None)
            {
                try
                {
                    // Case-insensitive, so an item_code of "skin" parses to SaleType.Skin; a null
                    // or unknown code lands in the catch and stays None.
                    _type = (SaleType)System.Enum.Parse(typeof(SaleType), item_code, true);
                }
                catch
                {
                    _type = SaleType.None;
                }
            }

            return _type;
        }
    }

    [JsonIgnore]
    private bool _isNew = false;
    [JsonIgnore]
    public bool IsNew
    {
        get
        {
            // Only a true result is cached; a false one is recomputed on each read, so after a
            // language change it can become true but never returns to false.
            if (!_isNew)
            {
                switch (LocalizationManager.CurrentLanguage)
                {
                    case "English":
                    default:
                        // The keyword must match "new" exactly as a list element, and missing
                        // keywords or a missing language key give false.
                        _isNew = keywords != null && keywords.ContainsKey("en") && keywords["en"].Contains("new");
                        break;

                    case "Portuguese":
                        _isNew = keywords != null && keywords.ContainsKey("pt") && keywords["pt"].Contains("new");
                        break;
                }
            }

            return _isNew;
        }
    }

    [JsonIgnore]
    private bool _highlight = false;
    [JsonIgnore]
    public bool Highlight
    {
        get
        {
            // Uses the same true-only caching as IsNew; for example, keywords {"en":
            // ["highlight"]} make this true whenever the language is not Portuguese.
            if (!_highlight)
            {
                switch (LocalizationManager.CurrentLanguage)
                {
                    case "English":
                    default:
                        _highlight = keywords != null && keywords.ContainsKey("en") && keywords["en"].Contains("highlight");
                        break;

                    case "Portuguese":
                        _highlight = keywords != null && keywords.ContainsKey("pt") && keywords["pt"].Contains("highlight");
                        break;
                }
            }

            return _highlight;
        }
    }

    [JsonIgnore]
    public string Promo
    {
        get
        {
            // Empty string when advertisement_type is null or empty; otherwise it is converted
            // with the UPPER_CASEtoSentence extension.
            return string.IsNullOrEmpty(advertisement_type) ? string.Empty : advertisement_type.UPPER_CASEtoSentence();
        }
    }
}
