/*
 * Loads a texture from a URL and passes the Texture2D to a callback.
 */
using System;
using UnityEngine;

public interface IWwwLoader
{
    void LoadTexture(string url, Action<Texture2D> callback);
}
