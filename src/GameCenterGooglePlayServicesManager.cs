/*
 * Declares an empty class with only a parameterless constructor and no behaviour.
 */
using UnityEngine;
using System.Security.Cryptography;

public class GameCenterGooglePlayServicesManager
{
    public GameCenterGooglePlayServicesManager()
    {
    }
}
