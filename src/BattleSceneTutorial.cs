/*
 * Plays the battle-scene tutorial from the shared UserProfile.TutorialStep. Start begins the
 * sequence only at step 8, moving it to 9; afterwards Update polls the step every frame and, using
 * _currentStep as the highest step handled, reacts once to each of steps 10 through 15. Steps are
 * advanced elsewhere (Attack moves 9 to 10) and by the coroutines themselves (14 to 15, 15 to 16).
 * One popup is tracked in _popup, and checkOpenPopup disables it before most replacements.
 */
using UnityEngine;
using System.Collections;

public class BattleSceneTutorial : MonoBehaviour {

	private TutorialMessage _popup;
	/// <summary>
	/// Stays 0 when Start does not begin the sequence, so a scene loaded at step 10 or above plays
	/// that step's part on the first Update.
	/// </summary>
	private int _currentStep;

	void Start () 
	{	
		DeactivateAll();
		
		checkOpenPopup();

        
        if (UserProfile.TutorialStep == 8)
        {
            _currentStep = 9;
            UserProfile.TutorialStep = 9;
            StartCoroutine (PlayTutorial());
        }    
	}

	/// <summary>
	/// Disables the tracked popup but keeps the reference, which later SetMessage calls may still
	/// use.
	/// </summary>
	private void checkOpenPopup()
	{
		if(_popup != null)
		{
			_popup.DisableMessage();
		}
	}
	
	private void DeactivateAll()
	{
	}
	
	
	private IEnumerator PlayTutorial()
	{			

		_popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_25"), new Vector3(1,0,1));
        _popup.Flip();
		yield return new WaitForSeconds(3);		

		_popup.PointTo(new Vector3(-550f,-000f,0f));
		yield return new WaitForSeconds(5);
      
        // The rest runs only if the step is still 9, that is, Attack has not yet been pressed
        // during the first 8 seconds.
        if (UserProfile.TutorialStep == 9)
        {

            _popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_26"));
            _popup.PointTo(new Vector3(-450,500,0));
            yield return new WaitForSeconds(5);

            _popup.DisableMessage();

            _popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_27") + "\n" + I2.Loc.ScriptLocalization.Get("Tutorial_StepText_27_1"), new Vector3(138, 198, 1));
            _popup.ShowArrow = true;
            yield return new WaitForSeconds(6);  
        }
	}

    void Update()
    {
        // Each block fires once because it lifts _currentStep; if the step jumps, say from 10 to
        // 13 between frames, the parts for 11 and 12 are skipped.
        if (UserProfile.TutorialStep == 10 && _currentStep < 10)
        {        
            _currentStep = 10;
            checkOpenPopup();

            _popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_28"), new Vector3(300, 0, 1));
        }

        if (UserProfile.TutorialStep == 11 && _currentStep < 11)
        {        
            _currentStep = 11;
            StartCoroutine (ShowTutorialPart3());
        }

        if (UserProfile.TutorialStep == 12 && _currentStep < 12)
        {
            // Step 12 only closes the open popup.
            _currentStep = 12;
            checkOpenPopup();
        }

        if (UserProfile.TutorialStep == 13 && _currentStep < 13)
        {
            _currentStep = 13;
            checkOpenPopup();

            _popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_32"), new Vector3(1, 0, 1));
         }

        if (UserProfile.TutorialStep == 14 && _currentStep < 14)
        {
            _currentStep = 14;
            StartCoroutine (ShowTutorialPart5());
         }

        if (UserProfile.TutorialStep == 15 && _currentStep < 15)
        {
            _currentStep = 15;
            StartCoroutine (ShowTutorialPart6());
        }
    }

    /// <summary>
    /// Shows text 35 for 4 seconds, then moves step 15 to 16 and closes the popup unless the step
    /// changed meanwhile.
    /// </summary>
    private IEnumerator ShowTutorialPart6()
    {
        checkOpenPopup();
        _popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_35"), new Vector3(1, 0, 1));
        yield return new WaitForSeconds(4);

        if(UserProfile.TutorialStep == 15)
        {
            UserProfile.TutorialStep = 16;
            checkOpenPopup();
        }
    }

    /// <summary>
    /// Rechecks the step after each wait; after texts 33 and 34 it sets step 15, which Update picks
    /// up the next frame to start ShowTutorialPart6.
    /// </summary>
    private IEnumerator ShowTutorialPart5()
    {
        checkOpenPopup();
        yield return new WaitForSeconds(2);

        if(UserProfile.TutorialStep == 14)
        {
            _popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_33"), new Vector3(1, 0, 1));
            yield return new WaitForSeconds(6);

            if(UserProfile.TutorialStep == 14)
            {
                _popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_34"));
                yield return new WaitForSeconds(4);

                UserProfile.TutorialStep = 15;
            }
        }

    }

    /// <summary>
    /// Text 31 is left open with no timeout until a later step closes it.
    /// </summary>
    private IEnumerator ShowTutorialPart3()
    {
        checkOpenPopup();
        _popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_29"), new Vector3(1, 0, 1));
        _popup.Flip();
        _popup.ShowArrow = true;
        yield return new WaitForSeconds(4);

        if (UserProfile.TutorialStep == 11)
        {
            _popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_30"));
            yield return new WaitForSeconds(6);
        }
       
        if (UserProfile.TutorialStep == 11)
        {
            _popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_31"));
        }
    }



}
