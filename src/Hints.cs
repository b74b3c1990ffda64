/*
 * Holds the loading-screen hints and returns one at random. The VR variant draws again until it
 * gets a hint without the "[NonVR]" tag.
 */
using UnityEngine;

public class Hints
{
    // Hinweise die in der "Hide scary things on Scene Load" Anzeige zufällig angezeigt werden
    private string[] hints = new string[] { "Avoid stop walking in outdoor levels! You will never know who is behind you...", 
        "If a level stuck or crashes, you can adjust the graphics in the main menu.", 
        "With headphones you can locate enemies easier.", 
        "The big insect enemy is very light sensitive.", 
        "Memorize the walking routes of patrolling enemies.",
        "If you play a level again (e.g. on another difficulty level), you may find new scary moments.",
        "If you really stuck at a level, you can skip it in the main menu.",
        "[NonVR] If you don't know what to do, look into the quest log in the pause menu.",
        "[NonVR] Adjust the joystick sensitivity in indoor levels so that you can turn around quickly."
    };

    public string GetRandomHint()
    {
        // The integer Random.Range excludes its upper bound, so every index from 0 to Length-1 can
        // be chosen.
        return hints[Random.Range(0, hints.Length)];
    }

    public string GetRandomHintVR()
    {
        // Draws up to 1000 times. Two of the nine hints are tagged, so each draw is rejected with
        // a chance of 2/9. An empty string comes back only if every draw hits a tagged hint.
        for(int i = 1000; i > 0; i-- )
        {
            string hint = hints[Random.Range(0, hints.Length)];
            if(!hint.Contains("[NonVR]"))
            {
                return hint;
            }
        }
        return string.Empty;
    }
}
