/*
 * Holds the bundle version and build number as fixed, read-only strings.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
	public static readonly string version = "2.0.0";
	public static readonly string buildNumber = "1839";
}
