/*
 * Reads the saved music preference at start and plays the attached AudioSource, or removes it when
 * music is off; music is on when nothing is saved.
 */
using UnityEngine;

public class StartMusicSwitch : MonoBehaviour 
{

	void Start ()
	{
	    bool musicOn = true;
		if (PlayerPrefs.HasKey("PlayerPrefs_MusicOn"))
		{
			int playerPreference = PlayerPrefs.GetInt("PlayerPrefs_MusicOn");
			// Any nonzero stored value counts as on.
			if(System.Convert.ToBoolean(playerPreference))
			{
                musicOn = true;
			}
			else
			{
                musicOn = false;
			}
		}   
        else 
        {
		    musicOn = true;
      	}		

		if(GetComponent<AudioSource>() != null)
		{
			if(!musicOn)
			{
				Destroy (GetComponent<AudioSource>());
			}
			else
			{
				GetComponent<AudioSource>().Play();
			}
		}
	}
}
