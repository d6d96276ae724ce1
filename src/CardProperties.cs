/*
 * Serializable card record whose name and description are looked up in the localization table from
 * Id on every read, falling back to the raw term key. Clone gives a shallow MemberwiseClone copy,
 * so a clone shares its source's reference fields: the sprites and, once built, the parsed boost
 * dictionary. BoostProperties parses SkillBoosts on first access and caches the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CardProperties : ICloneable
{
    public int Id;
    private string _name  = string.Empty;
    private string _descrition = string.Empty;
    private string _warning = string.Empty;
    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private Sprite _cardImage;

    public Runes RuneMain;
    public Runes RuneSecondary;

    public CardTypes Type;
    public Rarities Rarity;

    public ItemTypes ItemType;
    public RoleTypes Role;
    public SkillCategories SkillCategory;
    public int SkillBase;
    public string SkillBoosts;
    public int SkillCharge;
    public bool Collectible;
    public int SkillAccuracy;
    public int SkillSecondaryAccuracy;
    public int SkillPriority;
    public EffectTypes Effect;
    public AttackTypes AttackType;
    public int comboHits = 1;
    public string Author;
    public bool HasNextTurnEffect;
    public bool Implemented;

    private Dictionary<string, int> _boostProperties;

    public object Clone()
    {
        return this.MemberwiseClone();
    }

    #region Encapsulation

    public string Name
    {
        get 
        {
            // For Id 7 the term is Item_7_Name; when the lookup yields null or an empty string the
            // key itself is returned, so a missing translation shows the term instead of a blank.
            string termName = "Item_" + Id + "_Name";
            string localizedName = I2.Loc.ScriptLocalization.Get(termName);
            if (localizedName != "" && localizedName!= null)
            {
               _name = localizedName;
            }
            else
               _name = termName;

            return _name; 
        }
        set 
        {
            _name = value;
        }
    }

    public string Description
    {
        get
        {
            string termName = "Item_" + Id + "_Description";
            string localizedDescrition = I2.Loc.ScriptLocalization.Get(termName);
            if (localizedDescrition != "" && localizedDescrition != null)
            {
                _descrition = localizedDescrition;
            }
            else
                _descrition = termName;

            return _descrition;
        }
        set
        {
            _descrition = value;
        }
    }

    public string Warning
    {
        get { 
            string termName = "Item_" + Id + "_Warning";
            // Unlike Name and Description there is no fallback here: whatever the lookup returns,
            // null or empty included, is stored and returned.
            _warning = I2.Loc.ScriptLocalization.Get(termName);
            return _warning; }
        set { _warning = value; }
    }

    public Sprite Icon
    {
        get { return _icon; }
        set { _icon = value; }
    }

    public Sprite cardImage
    {
        get { return _cardImage; }
        set { _cardImage = value; }
    }

    public Dictionary<string, int> BoostProperties
    {
        get
        {
            // Built only on first access; later changes to SkillBoosts are not seen, since the
            // cached dictionary is returned from then on.
            if (_boostProperties == null)
            {
                _boostProperties = new Dictionary<string, int>();

                // Expects comma-separated key:value pairs. For "Atk: 2, Def:1" the lowercased
                // split gives "atk: 2" and " def:1", yielding atk→2 and def→1. A pair without a
                // colon, a non-integer value, a repeated key or a null SkillBoosts throws.
                string[] split = SkillBoosts.ToLower().Split(',');

                foreach(string word in split)
                {
                    string[] secondSplit = word.Split(':');
                    _boostProperties.Add(secondSplit[0].Trim(), int.Parse(secondSplit[1].Trim()));
                }

            }

            return _boostProperties;
        }
    }


    #endregion
}
