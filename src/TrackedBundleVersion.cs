/*
 * Keeps a fixed set of app bundle versions as static entries, plus a singleton whose history lists
 * them in order with the newest version kept as current.
 */
using UnityEngine;
using System.Collections;

public class TrackedBundleVersion {
    public static readonly string bundleIdentifier = "com.calririo.go2school";

    // Define your history of bundle versions here
    public static readonly TrackedBundleVersionInfo Version_1_0_00 = new TrackedBundleVersionInfo("1.0.00", 0);
    public static readonly TrackedBundleVersionInfo Version_1_0_1 = new TrackedBundleVersionInfo("1.0.1", 1);
    public static readonly TrackedBundleVersionInfo Version_1_0_2 = new TrackedBundleVersionInfo("1.0.2", 1);
    public static readonly TrackedBundleVersionInfo Version_1_1_0 = new TrackedBundleVersionInfo("1.1.0", 1);
    
    public System.Collections.ArrayList history = new System.Collections.ArrayList();
    public TrackedBundleVersionInfo current = Version_1_1_0;

    /// <summary>
    /// Static initializers run in textual order, so the version fields above are already set when
    /// this constructor runs. If this line moved above them, history would fill with nulls.
    /// </summary>
    public static readonly TrackedBundleVersion Instance = new TrackedBundleVersion();

    public static TrackedBundleVersionInfo Current
    {
        get { return Instance.current; }
    }

    // Update these when you push Android builds to Google Play Android app store
    public static int CurrentAndroidBundleVersionCode
    {
        get { return 10100; }
    }

    public TrackedBundleVersion()
    {
        history.Add(Version_1_0_00);
        history.Add(Version_1_0_1);
        history.Add(Version_1_0_2);

        // The current field is assigned by its initializer before the constructor body runs, so it
        // is added last and history ends with the version that Current returns.
        history.Add(current);
    }
}
