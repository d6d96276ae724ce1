/*
 * Draws a 50-pixel button at the top left that spawns the prefab at the origin on each click, and
 * logs an error instead when no texture is set.
 */
using UnityEngine;

public class btnCallVictoryDefeat : MonoBehaviour {

	public Texture btnCallScreen;
	public GameObject prefab;

	void OnGUI()
    {
        if (!btnCallScreen)
        {
            Debug.LogError("Nao encontrado o botao");
            return;
        }
		
		if(GUI.Button(new Rect(10,10,50,50),btnCallScreen)){
		Instantiate(prefab, new Vector3(0,0,0), Quaternion.identity);
		}
     
    }

	// Update is called once per frame
	void Update () {
	
	}
}
