using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The four stage-select maps, built as stage JSON: a 2D map under a blue sky with one long floor
/// cube starting at x -3.5, the player at x -3, y 2, and a door for each stage (its save key as
/// material) every 2 units along x from x 0. Everything below x -4 is left free for the floors and
/// doors that StageController adds for saved stage files.
/// </summary>
public class StageSelect2
{
    static readonly string[] firstStages_ =
    {
        "First 2D Stage", "First 3D Stage", "Lift Lift", "Green Hill", "Orcles", "Grass Fort"
    };

    static readonly string[] secondStages_ =
    {
        "Look for Rocks", "Magical Lift", "Climbing", "Big Desert", "Big Big Big Desert", "Guardian at Dusk"
    };

    /// <summary>
    /// Returns the map for "tutorial_select.athc2d", "stage_select.athc2d", "stage_select2.athc2d"
    /// or "stage_select3.athc2d"; any other name gives the stage_select map.
    /// </summary>
    public static string GetStageSelect(string fileName)
    {
        if (fileName == "tutorial_select.athc2d")
        {
            return BuildMap(new List<string> { "tutorial" });
        }

        List<string> doors = new List<string>(firstStages_);

        if (fileName == "stage_select2.athc2d" || fileName == "stage_select3.athc2d")
        {
            doors.AddRange(secondStages_);
        }

        if (fileName == "stage_select3.athc2d")
        {
            doors.Add("Go to the Sky");
        }

        return BuildMap(doors);
    }

    /// <summary>
    /// Doors stand at x 0, 2, 4, ... with y 1.5 on a floor whose top is 0.5; the floor runs from x
    /// -3.5 to 1.5 past the last door, so its length 2n + 3 is odd and its centre a whole number.
    /// </summary>
    static string BuildMap(List<string> doors)
    {
        int length = 2 * doors.Count + 3;

        List<string> objects = new List<string>();
        objects.Add(Entry("cube", "grass", length / 2f - 3.5f, 0, length));
        objects.Add(Entry("player", "null", -3, 2, 1));

        for (int i = 0; i < doors.Count; i++)
        {
            objects.Add(Entry("door", doors[i], 2 * i, 1.5f, 1));
        }

        return "{\"dimension\": \"2d\", \"sky\": \"bluesky\", \"objects\": [" + string.Join(", ", objects) + "]}";
    }

    /// <summary>
    /// One object at (x, y, 0) with scale (scaleX, 1, 1); numbers are written with '.' so that
    /// whole values read back as whole numbers.
    /// </summary>
    static string Entry(string name, string material, float x, float y, float scaleX)
    {
        return string.Format(CultureInfo.InvariantCulture,
            "{{\"name\": \"{0}\", \"material\": \"{1}\", \"position\": [{2}, {3}, 0], \"scale\": [{4}, 1, 1], \"rotation\": 0}}",
            name, material, x, y, scaleX);
    }
}
