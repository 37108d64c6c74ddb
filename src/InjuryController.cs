/*
 * Holds the state of a fall and turns it into an injury category and a description. Other code
 * sets the flags and distance through SetFeetHit, SetBodyHit and SetFallDistance, and clears them
 * with Reset. GetInjury reads that state, picks a category, and asks GetInjuryString for a random
 * line from the matching list. LoadInjuryStrings fills those lists from the injuryStrings CSV
 * resource and has to run before any line is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A static class to store information about current injuries
public static class InjuryController
{
    public static string               currentInjuryString;      // Good or Bad injury based on game input
    public static bool                 feetHit;                  // If the player's feet have hit the ground while falling
    public static bool                 bodyHit;                  // If the player's body has hit the ground while falling
    /// <summary>
    /// Only 0 and 1 count as a short fall in GetInjury; every other value, negative ones included,
    /// takes the longer-fall branch.
    /// </summary>
    public static int                  fallDistance;             // Fall distance in meters

    // Injury possibilities read from a CSV file
    public static List<string> impactMinorInjuryStrings    = new List<string>();
    public static List<string> impactMediumInjuryStrings   = new List<string>();
    public static List<string> impactMajorInjuryStrings    = new List<string>();
    public static List<string> suspendedMinorInjuryStrings = new List<string>();
    public static List<string> suspendedMajorInjuryStrings = new List<string>();
    public static List<string> fatalInjuryStrings          = new List<string>();
    public static List<string> chestStrapInjuryStrings     = new List<string>();
    
	public static void SetFeetHit()
	{
		feetHit = true;
	}

	public static void SetBodyHit()
	{
		bodyHit = true;
	}

	public static void SetFallDistance(int input)
	{
		fallDistance = input;
	}

    /// <summary>
    /// Clears only the fall state; the loaded injury lists and currentInjuryString are kept, so the
    /// strings do not need loading again between falls.
    /// </summary>
    public static void Reset()
    {
        feetHit = false;
        bodyHit = false;
        fallDistance = 0;
    }

    // Final method used to check the user's choices and fall distance and figure out what their resultant injury/death string would be 
    public static Pair<string, string> GetInjury(bool chestStrapIssue)
    {
        // Stays as the result when the body hit the ground but the feet did not, since no branch
        // below matches that case.
        Pair<string, string> final = new Pair<string, string>("Safe", "no injury");

        // For example, fallDistance 3 with feetHit true and bodyHit false skips this branch and
        // gives "Medium Injury" with a random impactMedium line.
        if(fallDistance == 0 || fallDistance == 1)
        {
            // With neither flag set, chestStrapIssue decides between the chestStrap list and the
            // suspended list.
            if(!feetHit && !bodyHit)
            {
                if(chestStrapIssue)
                    final = new Pair<string, string>("Minor Injury", GetInjuryString("chestStrap"));
                else
                    final = new Pair<string, string>("Minor Injury", GetInjuryString("suspendedMinor"));
            }
            else if(feetHit && !bodyHit)
            {
                final = new Pair<string, string>("Minor Injury", GetInjuryString("impactMinor"));
            }
            else if(feetHit && bodyHit)
            {
                final = new Pair<string, string>("Major Injury", GetInjuryString("impactMajor"));
            }
        }
        else
        {
            if(!feetHit && !bodyHit)
            {
                if(chestStrapIssue)
                    final = new Pair<string, string>("Major Injury", GetInjuryString("chestStrap"));
                else
                    final = new Pair<string, string>("Major Injury", GetInjuryString("suspendedMajor"));
            }
            else if(feetHit && !bodyHit)
            {
                final = new Pair<string, string>("Medium Injury", GetInjuryString("impactMedium"));
            }
            else if(feetHit && bodyHit)
            {
                final = new Pair<string, string>("Fatal Injury", GetInjuryString("fatal"));
            }
        }

        return final;
    }
    /// <summary>
    /// Column 0 of each entry holds the category key and column 1 the text; entries are read from
    /// second index 2 up to, but not including, GetUpperBound(1). Keys matching none of the seven
    /// categories are skipped. Nothing clears the lists first, so a second call adds every line
    /// again.
    /// </summary>
    public static void LoadInjuryStrings()
    {
        // Split CSV file that contains injury/death string possibilities
        string[,] strings = CSVReader.SplitCsvGrid((Resources.Load("injuryStrings") as TextAsset).text);

        // loop through CSV and organize by injury category
        for (int i = 2; i < strings.GetUpperBound(1) ; i++) 
        {
            // A null key ends the loop, so entries after the first empty key are never read.
            if(strings[0,i] == null)
                break;

            if (strings[0,i] == "impactMinor") 
            {
                impactMinorInjuryStrings.Add(strings[1, i]);
            } 
            else if (strings[0,i] == "impactMedium") 
            {
                impactMediumInjuryStrings.Add(strings[1, i]);
            } 
            else if (strings[0,i] == "impactMajor") 
            {
                impactMajorInjuryStrings.Add(strings[1, i]);
            } 
            else if (strings[0,i] == "suspendedMinor") 
            {
                suspendedMinorInjuryStrings.Add(strings[1, i]);
            } 
            else if (strings[0,i] == "suspendedMajor") 
            {
                suspendedMajorInjuryStrings.Add(strings[1, i]);
            } 
            else if (strings[0,i] == "fatal") 
            {
                fatalInjuryStrings.Add(strings[1, i]);
            }
            else if (strings[0,i] == "chestStrap")
            {
                chestStrapInjuryStrings.Add(strings[1, i]);
            }
        }
    }

    // Grab a random injury/death string from a category of possibilities
    public static string GetInjuryString(string severity)
    {
        // Random.Range with int arguments excludes the upper bound, so a list of 3 yields index 0,
        // 1 or 2. An empty list gives Range(0, 0), which returns 0, and the indexing then throws.
        // Any other severity returns the fallback text "no injury.".
        if (severity == "impactMinor")
        {
            return impactMinorInjuryStrings[UnityEngine.Random.Range(0, impactMinorInjuryStrings.Count)];
        }
        else if (severity == "impactMedium")
        {
            return impactMediumInjuryStrings[UnityEngine.Random.Range(0, impactMediumInjuryStrings.Count)];
        }
        else if (severity == "impactMajor")
        {
            return impactMajorInjuryStrings[UnityEngine.Random.Range(0, impactMajorInjuryStrings.Count)];
        }
        else if (severity == "suspendedMinor")
        {
            return suspendedMinorInjuryStrings[UnityEngine.Random.Range(0, suspendedMinorInjuryStrings.Count)];
        }
        else if (severity == "suspendedMajor")
        {
            return suspendedMajorInjuryStrings[UnityEngine.Random.Range(0, suspendedMajorInjuryStrings.Count)];
        }
        else if (severity == "fatal")
        {
            return fatalInjuryStrings[UnityEngine.Random.Range(0, fatalInjuryStrings.Count)];
        }
        else if (severity == "chestStrap")
        {
            return chestStrapInjuryStrings[UnityEngine.Random.Range(0, chestStrapInjuryStrings.Count)];
        }
        else
            return "no injury.";
    }
}
