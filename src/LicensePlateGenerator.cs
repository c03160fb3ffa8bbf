/*
 * Builds a random plate string: one to three uppercase letters, a hyphen, then five characters
 * that are each a digit or an uppercase letter.
 */
using UnityEngine;
using System;

public class LicensePlateGenerator : Singleton<LicensePlateGenerator>
{
    public string GetRandom()
    {
        System.Random random = new System.Random ();
        
        string number = string.Empty;

        int temp = random.Next ();
        
        int cntLetters = UnityEngine.Random.Range (1, 4);

        for (int i = 0; i < cntLetters; i++)
        {         
            // Next(65, 90) excludes 90, so letters run from A to Y; likewise, Next(0, 9) below
            // gives digits 0 to 8.
            number += Convert.ToChar (random.Next (65, 90));
        }

        number += "-";

        for (int i = 0; i < 5; i++)
        {
            number += UnityEngine.Random.Range (0, 2) == 0 ? random.Next (0, 9).ToString () : Convert.ToString (Convert.ToChar (random.Next (65, 90)));                         
        }

        return number;
    }
}
