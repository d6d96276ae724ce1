/*
 * Cycles a UI2DSprite through sprites, showing the next one each time initialTime seconds elapse
 * and wrapping to the first after the last.
 */
using UnityEngine;
public class LoadingAnimation : MonoBehaviour
{
	public Sprite[] sprites;
	private int index;

	private float time;

	public float initialTime = 5.0f;

	// Use this for initialization
	void Start ()
	{
		time = initialTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(gameObject.activeSelf)
		{
		time -= Time.deltaTime;
		    
		    if(time <= 0f)
	        {
		        index = (index < sprites.Length - 1)? index+1: 0;
		        gameObject.GetComponent<UI2DSprite>().sprite2D = sprites[index];
		        time = initialTime;
		    }
		}
	}
}
