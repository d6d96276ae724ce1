/*
 * Shows the team selection tutorial as timed popup sequences driven by UserProfile.TutorialStep.
 * Start plays the opening sequence at step 1. Update then polls each frame and starts the next
 * part once the step reaches 3 or 4, 5, 6 or 18. _currentStep only increases, so each part starts
 * at most once per component. Parts close the popup held in the field before opening their own,
 * and some advance TutorialStep themselves, which Update picks up on a later frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class TeamSelectionScreenTutorial : MonoBehaviour {

	public GameObject teams;

    
    private TutorialMessage popup;
    

    /// <summary>
    /// The highest tutorial part this component has started; Update compares against it so a part
    /// is not restarted while TutorialStep stays the same.
    /// </summary>
    int _currentStep;

    void Start() {
        StartCoroutine(ShowTutorial());
    }

    /// <summary>
    /// Disables the teams button, then cycles one popup through four messages over about 29 s
    /// before setting step 2 and opening an arrow popup.
    /// </summary>
    IEnumerator ShowTutorial()
    {
        if (UserProfile.TutorialStep == 1 && _currentStep < 1)
        {
            DeactivateAll();

            yield return new WaitForSeconds(1.0f);

            popup = Utilities.CreateTutorialPopup(ScriptLocalization.Get("Tutorial_StepText_07"), new Vector3(100, -100, 1));

            yield return new WaitForSeconds(7.0f);

            popup.SetMessage(ScriptLocalization.Get("Tutorial_StepText_08") + "\n" + ScriptLocalization.Get("Tutorial_StepText_08_1"));

            yield return new WaitForSeconds(6.0f);

            popup.SetMessage(ScriptLocalization.Get("Tutorial_StepText_09"));

            yield return new WaitForSeconds(7.0f);

            popup.SetMessage(ScriptLocalization.Get("Tutorial_StepText_10") + "\n" + ScriptLocalization.Get("Tutorial_StepText_10_1"));

            yield return new WaitForSeconds(8.0f);

            popup.DisableMessage();

            UserProfile.TutorialStep = 2;
            _currentStep = 2;
            popup = Utilities.CreateTutorialPopup(ScriptLocalization.Get("Tutorial_StepText_11") + "\n" + ScriptLocalization.Get("Tutorial_StepText_11_1"), new Vector3(-100, 0, 1));
			popup.ShowArrow = true;

			yield return new WaitForSeconds( 6.0f );
		}  
	}

	void DeactivateAll()
	{        
		teams.GetComponent<UIButton>().enabled = false;
	}

	void Update()
	{
		// Step 3 is promoted to 4 here; if step 4 is reached another way, the same part starts
		// without changing the profile.
		if ( UserProfile.TutorialStep == 3 && _currentStep < 3)
		{
			_currentStep = 4;
			UserProfile.TutorialStep = 4;
			StartCoroutine( ShowTutorialPart2() );
		}
		else if ( UserProfile.TutorialStep == 4 && _currentStep < 4)
		{
			_currentStep = 4;
			StartCoroutine( ShowTutorialPart2() );
		}

		if ( UserProfile.TutorialStep == 5 && _currentStep < 5)
		{
			_currentStep = 5;
			StartCoroutine( ShowTutorialPart3() );
		}

		if ( UserProfile.TutorialStep == 6 && _currentStep < 6)
		{
            _currentStep = 6;
            StartCoroutine(ShowTutorialPart4());
        }

        if (UserProfile.TutorialStep == 18 && _currentStep < 18)
        {
            _currentStep = 18;
            StartCoroutine(ShowTutorialPart5());
        }
    }

    IEnumerator ShowTutorialPart5()
    {
        popup = Utilities.CreateTutorialPopup(ScriptLocalization.Get("Tutorial_StepText_41"), new Vector3(0, 0, 1));

        yield return new WaitForSeconds(4);

        checkOpenPopup();
    }

    IEnumerator ShowTutorialPart4() {
        
        checkOpenPopup();

        // Moves the step to 7 immediately, so Update does not start this part again.
        UserProfile.TutorialStep = 7;
        popup = Utilities.CreateTutorialPopup(ScriptLocalization.Get("Tutorial_StepText_18"), new Vector3(0, -290, 1));
        popup.Flip();
        popup.FlipArrow();

        yield return new WaitForSeconds(5);

        popup.SetMessage(ScriptLocalization.Get("Tutorial_StepText_19"));
        popup.ShowArrow = true;

		yield return new WaitForSeconds( 5 );
	}

	IEnumerator ShowTutorialPart2()
	{		
        checkOpenPopup();

        // This local popup hides the field, so checkOpenPopup never closes it; it closes itself at
        // the end of the sequence.
        TutorialMessage popup = Utilities.CreateTutorialPopup(ScriptLocalization.Get("Tutorial_StepText_12") + "\n" + ScriptLocalization.Get("Tutorial_StepText_13"), new Vector3(-260, -55, 1));
        popup.Flip();
        popup.ShowArrow = true;

        yield return new WaitForSeconds(6);

        popup.SetMessage(ScriptLocalization.Get("Tutorial_StepText_14"));

        yield return new WaitForSeconds(4);

        popup.SetMessage(ScriptLocalization.Get("Tutorial_StepText_15") + "\n" + ScriptLocalization.Get("Tutorial_StepText_15_1") + ScriptLocalization.Get("Tutorial_StepText_16"));

        yield return new WaitForSeconds(7);

        popup.DisableMessage();

        // Setting step 5 lets Update start part 3 on a later frame.
        UserProfile.TutorialStep = 5;
    }

    private void checkOpenPopup()
    {
        if (popup != null)
        {
            popup.DisableMessage();
        }
    }

	IEnumerator ShowTutorialPart3()
	{
        checkOpenPopup();
        
		popup = Utilities.CreateTutorialPopup( ScriptLocalization.Get("Tutorial_StepText_17"), new Vector3( -185 , -140, 1 ) );
		popup.ShowArrow = true;
		
		yield return new WaitForSeconds( 5 );
	}
}
