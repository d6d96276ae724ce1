/*
 * Runs a character-creation screen where the player picks a gender and one of three races and then
 * saves the choice. Each Select method stores the choice, disables the chosen button and
 * re-enables the others, and swaps button or label sprites. It then calls ChangeCharacter, which
 * redraws the background, race text block and full-body portrait and plays a voice clip for the
 * current race and gender. OK_Pressed starts SubmitData, which writes the choice into the local
 * profile and sends it to the server behind a saving popup. On success it loads the hub scene,
 * otherwise it shows an error popup.
 */
using UnityEngine;
using System.Collections;

public class CharSelectionManager : MonoBehaviour
{

		/// <summary>
		/// Avatar frame refreshed from the saved profile after a successful save.
		/// </summary>
		public UI2DSprite playerAvatarFrame;

		public GameObject Btn_Male;
		public GameObject Btn_Female;

		public GameObject Btn_Elf;
		public GameObject Btn_Human;
		public GameObject Btn_Dwarf;
		/// <summary>
		/// Race button icons for each gender, assigned to the buttons' normal sprites by the gender
		/// selectors.
		/// </summary>
		public Sprite spt_Elf_Female;
		public Sprite spt_Elf_Male;
		public Sprite spt_Human_Female;
		public Sprite spt_Human_Male;
		public Sprite spt_Dwarf_Female;
		public Sprite spt_Dwarf_Male;

		
		public GameObject Lbl_Elf;
		public GameObject Lbl_Human;
		public GameObject Lbl_Dwarf;
		/// <summary>
		/// Race label sprites; the selected race's label uses its high version and the other two
		/// use the normal one.
		/// </summary>
		public Sprite spt_Elf_normal;
		public Sprite spt_Elf_high;
		public Sprite spt_Human_normal;
		public Sprite spt_Human_high;
		public Sprite spt_Dwarf_normal;
		public Sprite spt_Dwarf_high;

		/// <summary>
		/// Background whose sprite ChangeCharacter sets for each race.
		/// </summary>
		public GameObject Char_BG;
		public Sprite spt_Elf_BG;
		public Sprite spt_Human_BG;
		public Sprite spt_Dwarf_BG;

		/// <summary>
		/// Full-body portrait; ChangeCharacter picks its sprite from race and gender and replays
		/// its fade-in.
		/// </summary>
		public GameObject Selected_Char;
		public Sprite spt_Elf_Female_Full;
		public Sprite spt_Elf_Male_Full;
		public Sprite spt_Human_Female_Full;
		public Sprite spt_Human_Male_Full;
		public Sprite spt_Dwarf_Female_Full;
		public Sprite spt_Dwarf_Male_Full;

		/// <summary>
		/// Voice clips played once through this object's AudioSource each time ChangeCharacter
		/// handles a race.
		/// </summary>
		public AudioClip sound_Elf_Female;
		public AudioClip sound_Elf_Male;
		public AudioClip sound_Human_Female;
		public AudioClip sound_Human_Male;
		public AudioClip sound_Dwarf_Female;
		public AudioClip sound_Dwarf_Male;

		/// <summary>
		/// Per-race text blocks; ChangeCharacter leaves only the current race's block active.
		/// </summary>
		public GameObject Elf_Texts;
		public GameObject Human_Texts;
		public GameObject Dwarf_Texts;

		/// <summary>
		/// Current selection, read by ChangeCharacter and sent by SubmitData; Start does not set
		/// them, so they keep their serialized values until a selector runs.
		/// </summary>
		public PlayerSexes Character_Gender;
		public PlayerClasses Character_Race;



		/// <summary>
		/// Fades in from black and disables the Male and Elf buttons, marking them as chosen;
		/// nothing else is redrawn until a selector is called.
		/// </summary>
		private void Start (){
				FadeManager.FadeIn(1f,Color.black);

				UIButton maleButton = Btn_Male.GetComponent(typeof(UIButton)) as UIButton;
				maleButton.isEnabled = false;

				UIButton elfButton = Btn_Elf.GetComponent(typeof(UIButton)) as UIButton;
				elfButton.isEnabled = false;
		}

        public void OpenStore(){
            LoadLevelManager.LoadScene(true,"hub_stores",0.5f);

        }

		public void OK_Pressed(){
                StartCoroutine(SubmitData());

		}

        /// <summary>
        /// The profile is updated before the request, so it keeps the new sex and class even when
        /// the server call fails.
        /// </summary>
        IEnumerator SubmitData()
        {

                UserProfile.LocalPlayer.Sex = Character_Gender;
                UserProfile.LocalPlayer.Class = Character_Race;

                var server = new ServerManager();
                var popup = Utilities.CreateLCDPopup(I2.Loc.ScriptLocalization.Get("Saving"), PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS, PopupMessage.IconType.EXCLAMATION);
                // Waits for the request to finish; the server takes a bool that is true for male
                // and the race as its integer enum value.
                yield return StartCoroutine(server.SetUserClassAndGenre(Character_Gender == PlayerSexes.Male, (int)Character_Race));
                // The saving popup is closed before the error code is checked, whatever the
                // result.
                popup.DisablePopup();

                if(server.Result.ErrorCode == ErrorCode.Success)
                {
                        this.playerAvatarFrame.sprite2D = AvatarsList.Instance.GetPlayerAvatarSprite(UserProfile.LocalPlayer);
                        LoadLevelManager.LoadScene(true, "hub", 0.5f);
                }
                else
                {
                        Utilities.CreateLCDPopup(I2.Loc.ScriptLocalization.Get("ServerError"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL, PopupMessage.IconType.EXCLAMATION);
                }

        }
		
		/// <summary>
		/// Any gender value other than Male shows the female portrait and voice. A race outside the
		/// three cases leaves the background and portrait unchanged but still replays the fade-in.
		/// </summary>
		public void ChangeCharacter(){
				
				UI2DSprite spr = Selected_Char.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				UI2DSprite bg = Char_BG.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				
		switch (Character_Race) {
				case PlayerClasses.Dwarf:
					bg.sprite2D = spt_Dwarf_BG;
                    // The text animation is queued only when the block was inactive, so it plays
                    // when switching to this race but not when only the gender changes.
                    if (!Dwarf_Texts.activeSelf)
                    {
                            Dwarf_Texts.SetActive(true);
                            Dwarf_Texts.GetComponent<Animation>().PlayQueued("char_texts");
                    }
					Elf_Texts.SetActive(false);
					Human_Texts.SetActive(false);
					Dwarf_Texts.SetActive(true);
					
					if (Character_Gender == PlayerSexes.Male) { 
						spr.sprite2D = spt_Dwarf_Male_Full;
						GetComponent<AudioSource>().PlayOneShot(sound_Dwarf_Male);
					} else {
						spr.sprite2D = spt_Dwarf_Female_Full;
						GetComponent<AudioSource>().PlayOneShot(sound_Dwarf_Female);
					}
					break;
				case PlayerClasses.Elf:
					bg.sprite2D = spt_Elf_BG;
                    if (!Elf_Texts.activeSelf)
                    {
                            Elf_Texts.SetActive(true);
                            Elf_Texts.GetComponent<Animation>().PlayQueued("char_texts");
                    }
                    Elf_Texts.SetActive(true);
					Human_Texts.SetActive(false);
					Dwarf_Texts.SetActive(false);
					
					if (Character_Gender == PlayerSexes.Male) { 
						spr.sprite2D = spt_Elf_Male_Full;
						GetComponent<AudioSource>().PlayOneShot(sound_Elf_Male);
					} else {
						spr.sprite2D = spt_Elf_Female_Full;
						GetComponent<AudioSource>().PlayOneShot(sound_Elf_Female);
					}
					break;
				case PlayerClasses.Human:
					bg.sprite2D = spt_Human_BG;
                    if (!Human_Texts.activeSelf)
                    {
                            Human_Texts.SetActive(true);
                            Human_Texts.GetComponent<Animation>().PlayQueued("char_texts");
                    }
					Elf_Texts.SetActive(false);
					Human_Texts.SetActive(true);
					Dwarf_Texts.SetActive(false);
					
					if (Character_Gender == PlayerSexes.Male) { 
						spr.sprite2D = spt_Human_Male_Full;
						GetComponent<AudioSource>().PlayOneShot(sound_Human_Male);
					} else {
						spr.sprite2D = spt_Human_Female_Full;
						GetComponent<AudioSource>().PlayOneShot(sound_Human_Female);
					}
					break;
				
				}
				
				// PlayNow starts the fade-in at once rather than after any animation already
				// playing.
				Selected_Char.GetComponent<Animation>().PlayQueued("char_fadeIn", QueueMode.PlayNow);
		
		}

		/// <summary>
		/// The three race selectors share one pattern: set the race, disable only that race's
		/// button, highlight its label, then redraw through ChangeCharacter.
		/// </summary>
		public void SelectElf(){
				Character_Race = PlayerClasses.Elf;

				UIButton elfButton = Btn_Elf.GetComponent(typeof(UIButton)) as UIButton;
				elfButton.isEnabled = false;
				
				UIButton humanButton = Btn_Human.GetComponent(typeof(UIButton)) as UIButton;
				humanButton.isEnabled = true;
				
				UIButton dwarfButton = Btn_Dwarf.GetComponent(typeof(UIButton)) as UIButton;
				dwarfButton.isEnabled = true;
				
				UI2DSprite elfLabelSprite = Lbl_Elf.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				elfLabelSprite.sprite2D = spt_Elf_high;
				
				UI2DSprite humanLabelSprite = Lbl_Human.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				humanLabelSprite.sprite2D = spt_Human_normal;
				
				UI2DSprite dwarfLabelSprite = Lbl_Dwarf.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				dwarfLabelSprite.sprite2D = spt_Dwarf_normal;


				ChangeCharacter();
				
		}

		public void SelectDwarf(){
				Character_Race = PlayerClasses.Dwarf;

				UIButton elfButton = Btn_Elf.GetComponent(typeof(UIButton)) as UIButton;
				elfButton.isEnabled = true;
				
				UIButton humanButton = Btn_Human.GetComponent(typeof(UIButton)) as UIButton;
				humanButton.isEnabled = true;
				
				UIButton dwarfButton = Btn_Dwarf.GetComponent(typeof(UIButton)) as UIButton;
				dwarfButton.isEnabled = false;
				
				UI2DSprite elfLabelSprite = Lbl_Elf.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				elfLabelSprite.sprite2D = spt_Elf_normal;
				
				UI2DSprite humanLabelSprite = Lbl_Human.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				humanLabelSprite.sprite2D = spt_Human_normal;
				
				UI2DSprite dwarfLabelSprite = Lbl_Dwarf.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				dwarfLabelSprite.sprite2D = spt_Dwarf_high;

				UI2DSprite spr = Selected_Char.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				
				if (Character_Gender == PlayerSexes.Male) { 
						spr.sprite2D = spt_Dwarf_Male_Full;
				} else {
						spr.sprite2D = spt_Dwarf_Female_Full;
				}
				ChangeCharacter();
				
		}
		

		public void SelectHuman(){
				Character_Race = PlayerClasses.Human;
				
				UIButton elfButton = Btn_Elf.GetComponent(typeof(UIButton)) as UIButton;
				elfButton.isEnabled = true;
				
				UIButton humanButton = Btn_Human.GetComponent(typeof(UIButton)) as UIButton;
				humanButton.isEnabled = false;
				
				UIButton dwarfButton = Btn_Dwarf.GetComponent(typeof(UIButton)) as UIButton;
				dwarfButton.isEnabled = true;
				
				UI2DSprite elfLabelSprite = Lbl_Elf.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				elfLabelSprite.sprite2D = spt_Elf_normal;
				
				UI2DSprite humanLabelSprite = Lbl_Human.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				humanLabelSprite.sprite2D = spt_Human_high;
				
				UI2DSprite dwarfLabelSprite = Lbl_Dwarf.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
				dwarfLabelSprite.sprite2D = spt_Dwarf_normal;
				
				ChangeCharacter();
		}
		
		
		/// <summary>
		/// The gender selectors toggle the two gender buttons and swap the race buttons' normal
		/// sprites to that gender's icons before redrawing.
		/// </summary>
		public void SelectGender_Male(){
				Character_Gender = PlayerSexes.Male;
				
				UIButton maleButton = Btn_Male.GetComponent(typeof(UIButton)) as UIButton;
				maleButton.isEnabled = false;
				
				UIButton femaleButton = Btn_Female.GetComponent(typeof(UIButton)) as UIButton;
				femaleButton.isEnabled = true;

				

				
				UIButton elfButton = Btn_Elf.GetComponent(typeof(UIButton)) as UIButton;
				elfButton.normalSprite2D = spt_Elf_Male;
				
				UIButton humanButton = Btn_Human.GetComponent(typeof(UIButton)) as UIButton;
				humanButton.normalSprite2D = spt_Human_Male;
				
				UIButton dwarfButton = Btn_Dwarf.GetComponent(typeof(UIButton)) as UIButton;
				dwarfButton.normalSprite2D = spt_Dwarf_Male;
				ChangeCharacter();
		}

		public void SelectGender_Female(){
				Character_Gender = PlayerSexes.Female;
				
				UIButton femaleButton = Btn_Female.GetComponent(typeof(UIButton)) as UIButton;
				femaleButton.isEnabled = false;
				
				UIButton maleButton = Btn_Male.GetComponent(typeof(UIButton)) as UIButton;
				maleButton.isEnabled = true;
				

				
				UIButton elfButton = Btn_Elf.GetComponent(typeof(UIButton)) as UIButton;
				elfButton.normalSprite2D = spt_Elf_Female;
				
				UIButton humanButton = Btn_Human.GetComponent(typeof(UIButton)) as UIButton;
				humanButton.normalSprite2D = spt_Human_Female;
				
				UIButton dwarfButton = Btn_Dwarf.GetComponent(typeof(UIButton)) as UIButton;
				dwarfButton.normalSprite2D = spt_Dwarf_Female;
				
				ChangeCharacter();
		}
		
		
		
}
