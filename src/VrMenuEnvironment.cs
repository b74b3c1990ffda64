/*
 * Fills two hint labels with random VR hints, retrying the second label up to 1000 times until it
 * differs from the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class VrMenuEnvironment : MonoBehaviour
{
	public Text textHint1;
	public Text textHint2;
	
	void Start()
	{
		Hints hints = new Hints();
		
		textHint1.text = "Hint: " + hints.GetRandomHintVR();

		for (int i = 1000; i > 0; i--)
		{
			textHint2.text = "Hint: " + hints.GetRandomHintVR();
			if (textHint1.text != textHint2.text)
			{
				break;
			}
		}
	}
}
