/*
 * Drives the end-of-battle screen. Start sets the avatar sprite, labels the back button by the
 * last loaded level, empties the XP bar and disables the back button. SetVictoryInfos shows the
 * reward, stores the old level and XP, and starts a coroutine that fills the bar level by level
 * through iTween. iTween calls OnSlideValueUpdate, which moves the slider and bends the fill
 * sound's pitch. Each full level gets a thumb pulse and a level-up sound, and the back button is
 * enabled again only when the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class VictoryDefeatManager : MonoBehaviour
{
    public CustomButtonNGUI backButton;
    
    public UILabel backButton_label;

    public UILabel rewardAmount_label;

    public BattleManager BattleManager;

    public UISlider xp_slider;
    public AnimationCurve thumbAnimCurve;

    [Header("XP Audios")]
    public AudioClip barFillingAudioclip;
    public AudioClip levelUpAudioclip;

    private AudioSource xpSliderAudiosource;

    [Header("Avatar Elements")]
    public UI2DSprite avatarFrame;

    public Sprite dwarf_female_sprite;
    public Sprite dwarf_male_sprite;
    public Sprite elf_female_sprite;
    public Sprite elf_male_sprite;
    public Sprite human_female_sprite;
    public Sprite human_male_sprite;

    /// <summary>
    /// Level and normalized XP from before the battle, saved by SetVictoryInfos for the fill
    /// coroutine.
    /// </summary>
    private int initialLevel;
    private float initialXP;

    // Use this for initialization

    void Start()
    {
        this.avatarFrame.sprite2D = GetAvatarSprite(UserProfile.LocalPlayer);

        this.SetBackButtonLabel();

        this.xp_slider.value = 0;

        this.xpSliderAudiosource = this.xp_slider.GetComponent<AudioSource>();

        //stop to execute of invert script comp
        this.backButton.Enabled = false;
    }


    /// <summary>
    /// Expects the pre-battle level and XP, because the coroutine reads the new values from
    /// UserProfile.LocalPlayer; the reward label is optional.
    /// </summary>
    public void SetVictoryInfos(string rewardAmount, int oldLevel, float oldXP)
    {   
        if(this.rewardAmount_label != null)
        {
            this.rewardAmount_label.text = rewardAmount;
        }

        this.initialLevel = oldLevel;
        this.initialXP = oldXP;

        StartCoroutine(UpdateXPBar_Routine());
    }
    IEnumerator UpdateXPBar_Routine()
    {
        //load new data
        float newLevel = (int)UserProfile.LocalPlayer.Title;
        float newXP = UserProfile.LocalPlayer.NormalizedXP;

        yield return new WaitForSeconds(1);
        
        // Runs one pass per level from initialLevel through newLevel inclusive, so a battle with
        // no level-up still fills once.
        for(int i = initialLevel; i <= newLevel; ++i)
        {
            //xp bar to fill
            if (!this.xpSliderAudiosource.isPlaying)
            {
                this.xpSliderAudiosource.clip = this.barFillingAudioclip;
                this.xpSliderAudiosource.loop = true;
                this.xpSliderAudiosource.Play();
            }            
                        
            // The first pass starts at initialXP, the later ones at 0. For example, old 0.6, new
            // 0.3, levels 3 to 4 gives 0.6→1, then 0→0.3.
            float fromValue = i == initialLevel ? initialXP : 0;
            // Each level below newLevel fills completely, and the last pass stops at newXP.
            float toValue = i < newLevel ? 1 : newXP;

            //execute slide animation
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", fromValue,
                "to", toValue,
                "time", 1.0f,
                "onupdate", "OnSlideValueUpdate",
                "easetype", iTween.EaseType.easeInSine));            
            
            // Matches the one-second slide, so the fill sound stops as the slide ends.
            yield return new WaitForSeconds(1);
                        
            this.xpSliderAudiosource.Stop();

            //zipper on the ball
            if (toValue == 1)
            {
                //xp ball zipper
                TweenScale ball_zipper = UITweener.Begin<TweenScale>(this.xp_slider.thumb.gameObject, 0.5f);
                // Pulses the thumb from normal size to five times its size, shaped by
                // thumbAnimCurve.
                ball_zipper.from = Vector3.one;
                ball_zipper.to = Vector3.one * 5;
                ball_zipper.animationCurve = this.thumbAnimCurve;
                ball_zipper.ignoreTimeScale = false;

                // OnSlideValueUpdate has changed the pitch, so it is reset before the level-up
                // clip plays.
                this.xpSliderAudiosource.pitch = 1;
                this.xpSliderAudiosource.clip = this.levelUpAudioclip;
                this.xpSliderAudiosource.loop = false;
                this.xpSliderAudiosource.Play();

                // Lets the pulse finish before the next level. This branch also runs on the last
                // pass when newXP is exactly 1.
                yield return new WaitForSeconds(0.5f);
            }            
        }

        //flag to reenable the back button
        this.backButton.Enabled = true;
    }
    
    void OnSlideValueUpdate(float newValue)
    {
        this.xp_slider.value = newValue;
        // Pitch drops as the bar fills: 1.5 at 0, 1.25 at 0.5 and 1.0 at 1.
        this.xpSliderAudiosource.pitch = 1.5f - (newValue / 2);
    }
    
    void SetBackButtonLabel()
    {
        // Returning to the castle shows ToCastle; every other level shows ToHub.
        if (LoadLevelManager.LastLoadedLevel == "castle")
        {
            this.backButton_label.text = ScriptLocalization.Get("ToCastle");
        }
        else
        {
            this.backButton_label.text = ScriptLocalization.Get("ToHub");
        }
    }

    public void BackButton_OnClick()
    {
        BattleManager.BackToPreviousScene();
    }

    Sprite GetAvatarSprite(Player player)
    {
        // An unmatched sex or class falls through to the human male sprite.
        switch(player.Sex)
        {
            case PlayerSexes.Male:
                switch(player.Class)
                {
                    case PlayerClasses.Elf:
                        return this.elf_male_sprite;
                    case PlayerClasses.Human:
                        return this.human_male_sprite;
                    case PlayerClasses.Dwarf:
                        return this.dwarf_male_sprite;
                }
                break;
            case PlayerSexes.Female:
                switch(player.Class)
                {
                    case PlayerClasses.Elf:
                        return this.elf_female_sprite;
                    case PlayerClasses.Human:
                        return this.human_female_sprite;
                    case PlayerClasses.Dwarf:
                        return this.dwarf_female_sprite;
                }
                break;
        }

        //default
        return this.human_male_sprite;
    }
}
