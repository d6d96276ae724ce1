using UnityEngine;
using System.Collections;
using I2.Loc;


/// <summary>
/// Classe de script para gerar a sequencia de eventos do primeiro tutorial.
/// </summary>
public class CastleSceneTutorial : MonoBehaviour
{
	/// <summary>
	/// Variavel para guardar referencia ao objeto do popup do tutorial.
	/// </summary>
	private TutorialMessage popup;

	#region Event Functions
	/// <summary>
	/// Função chamada no primeiro frame antes do metodo Update().
	/// Checa o etapa atual do tutorial e executa as funções necessarias.
	/// </summary>
	private void Start()
	{
		if( popup != null )
		{
			popup.DisableMessage();
		}
		// Step 8 plays the first part and any other step below 17 the second. Step 17 is moved to
		// 18 before the third part, so that part plays once. From step 18 on nothing is shown.
		if( UserProfile.TutorialStep == 8 )
		{
			StartCoroutine( PlayTutorial1() );
		}
		else if( UserProfile.TutorialStep < 17 )
		{
			StartCoroutine( PlayTutorial2() );
		}
		else if( UserProfile.TutorialStep == 17 )
		{
			UserProfile.TutorialStep = 18;
			StartCoroutine( PlayTutorial3() );
		}

	}

	/// <summary>
	/// Função chamada a cada ciclo de execução.
	/// </summary>
	private void Update()
	{

	}
	#endregion

	#region Passos
	/// <summary>
	/// Corotina para mostrar os popups da primeira parte do tutorial.
	/// </summary>
	private IEnumerator PlayTutorial1()
	{
		// Messages 22, 23 and 24 follow after 6 s and then 4 s; the arrow appears only with the
		// last one.
		popup = Utilities.CreateTutorialPopup( ScriptLocalization.Get( "Tutorial_StepText_22" ), new Vector3( 1f, 100, 1f ) );
		yield return new WaitForSeconds( 6f );
		popup.SetMessage( ScriptLocalization.Get( "Tutorial_StepText_23" ) );
		yield return new WaitForSeconds( 4f );
		popup.SetMessage( ScriptLocalization.Get( "Tutorial_StepText_24" ) );
		popup.ShowArrow = true;
	}

	/// <summary>
	/// Corotina para mostrar os popups da segunda parte do tutorial.
	/// </summary>
	private IEnumerator PlayTutorial2()
	{
		// Message 37 replaces message 36 after 6 s and brings the arrow.
		popup = Utilities.CreateTutorialPopup( ScriptLocalization.Get( "Tutorial_StepText_36" ), new Vector3( 1f, 100, 1f ) );
		yield return new WaitForSeconds( 6f );
		popup.SetMessage( ScriptLocalization.Get( "Tutorial_StepText_37" ) );
		popup.ShowArrow = true;
	}

	/// <summary>
	/// Corotina para mostrar os popups da terceira parte do tutorial.
	/// </summary>
	private IEnumerator PlayTutorial3()
	{
		popup = Utilities.CreateTutorialPopup( ScriptLocalization.Get( "Tutorial_StepText_38" ), new Vector3( 1f, 1f, 1f ) );
		yield return new WaitForSeconds( 6f );

		// The centred popup is turned off before a second, flipped popup with its arrow is created
		// at another position.
		popup.DisableMessage();
		popup = Utilities.CreateTutorialPopup( ScriptLocalization.Get( "Tutorial_StepText_39" ), new Vector3( 190, -279, 1f ) );
		popup.Flip();
		popup.FlipArrow();
		popup.ShowArrow = true;
	}
	#endregion
}
