/*
 * Reports whether the device has any network route, carrier or local.
 */
using UnityEngine;

public class IsConnect
{
    public static bool NetAvailable
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
