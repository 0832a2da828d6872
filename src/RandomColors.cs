using System.Collections.Generic;
using UnityEngine;

// Class generates colors
public class RandomColors
{

    // Singleton
    private static RandomColors instance = null;

    // Where the available colors are located
    List<Color> colors;

    private RandomColors()
    {
        CreateColors();
    }

    public static RandomColors Instance {
        get {
            if (instance == null) {
                // Created on first access, which builds the palette.
                instance = new RandomColors ();
            }
            return instance;
        }
    }

    // Returns a random color from the colors list.
    // Checks colors for similarities.
    public Color SetRandomColor(Color differentThan) {

        // The integer Range excludes its maximum, so the index stays below Count.
        Color randomColor = colors [Random.Range (0, colors.Count)];

        // Checks if new random colors is not similar to the prev
        //  if similar, function called recursively and gets a different color
        if (Mathf.Abs(randomColor.r - differentThan.r) < .1 &&
            Mathf.Abs(randomColor.g - differentThan.g) < .1 &&
            Mathf.Abs(randomColor.b - differentThan.b) < .1) 
        {
            // Channels are 0.2 apart and a match needs all three within 0.1, so at most one of the
            // 125 entries can match and each retry almost always ends the recursion.
            randomColor = SetRandomColor(differentThan);
        }

        return randomColor;
    }

    private void CreateColors() {

        if (colors == null) {
            colors = new List<Color>();

            int amount = 5;			//The amount of variants you want for each color. 5 gives you 0, 0.2, 0.4, 0.6, 0.8
            float division = 1.0F/amount;//The step between variants. 5 would give you 0.2.

            for (int r = 0; r < amount; r++)		//Red always checked 1st
            {
                for (int g = 0; g < amount; g++)	//Green checked 2nd
                {
                    for (int b = 0; b < amount; b++)	//Blue checked last
                    {
                        // This gives 5*5*5 = 125 colors; each channel takes 0 to 0.8, never 1.0.
                        colors.Add (new Color (r*division, g*division, b*division));
                    }
                }
            }
        }
    }
}
