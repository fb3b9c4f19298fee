// Stand-in for the LWF player: loads the movie data through the loader, "plays" it for a while over the frame loop, then raises End_Of_Frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LWF
{
    public class Movie
    {
        public string name;
    }

    public class Button
    {
    }

    public class LWFObject : MonoBehaviour
    {
        // Simulated running time of a movie, in seconds.
        public float playTime = 1f;

        private static Func<string, byte[]> dataLoader;
        private static Func<string, Texture2D> textureLoader;

        private readonly Dictionary<string, List<Action<Movie, Button>>> handlers = new Dictionary<string, List<Action<Movie, Button>>>();
        private Movie movie;
        private float elapsed;

        public static void SetLoader(Func<string, byte[]> lwfDataLoader, Func<string, Texture2D> lwfTextureLoader, Func<string, byte[]> fontDataLoader)
        {
            dataLoader = lwfDataLoader;
            textureLoader = lwfTextureLoader;
        }

        public bool Load(string path, string texturePrefix, string fontPrefix, int sortingOrder, float zRate, int renderQueueOffset,
            Camera renderCamera, string sortingLayerName, bool autoUpdate, bool useAdditionalColor,
            Action<LWFObject> loadFailedCallback, Action<LWFObject> loadCallback)
        {
            byte[] data = dataLoader == null ? null : dataLoader(path);
            if (data == null)
            {
                Debug.LogWarning("LWF: no data for " + path);
                if (loadFailedCallback != null)
                {
                    loadFailedCallback(this);
                }
                return false;
            }
            if (textureLoader != null)
            {
                textureLoader(texturePrefix + path);
            }
            Debug.Log("LWF: play " + path + " (" + data.Length + " bytes)");
            movie = new Movie { name = path };
            elapsed = 0;
            if (loadCallback != null)
            {
                loadCallback(this);
            }
            return true;
        }

        public void AddEventHandler(string eventName, Action<Movie, Button> handler, Movie target)
        {
            List<Action<Movie, Button>> list;
            if (!handlers.TryGetValue(eventName, out list))
            {
                list = new List<Action<Movie, Button>>();
                handlers[eventName] = list;
            }
            list.Add(handler);
        }

        void Update()
        {
            if (movie == null)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed < playTime)
            {
                return;
            }
            Movie ended = movie;
            movie = null;
            Debug.Log("LWF: " + ended.name + " End_Of_Frame");
            List<Action<Movie, Button>> list;
            if (handlers.TryGetValue("End_Of_Frame", out list))
            {
                foreach (Action<Movie, Button> handler in list.ToArray())
                {
                    handler(ended, null);
                }
            }
        }
    }
}
