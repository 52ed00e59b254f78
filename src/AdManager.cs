/*
 * Counts calls in a static counter and shows a Unity ad once the count passes four; any ad shown
 * resets the count.
 */
using UnityEngine.Advertisements;

public class AdManager
{
    /// <summary>
    /// Starting at 2, the third call reaches 5 and shows an ad; after a reset, every fifth call
    /// does, if an ad is ready.
    /// </summary>
    private static int _counter = 2;

    public static void ShowEveryFifth()
    {
        ++_counter;
        if (_counter > 4 && Advertisement.IsReady())
        {
            Advertisement.Show();
            _counter = 0;
        }
    }

    public static void Show()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
            _counter = 0;
        }
    }
}
