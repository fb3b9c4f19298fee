/*
 * Adds no overrides, so every call keeps the base -1 or no-op behavior.
 */
using UnityEngine;

public class Plugin_Webview_iOS : Plugin_Webview {
}
