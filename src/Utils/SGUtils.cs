/*
 * Static helpers for file URLs, text reading, and loading images and textures over WWW on
 * coroutines. Image loads go through one static queue that a single coroutine drains in order,
 * running on the MonoBehaviour passed by the call that started it and turning each finished
 * texture into a sprite on its Image. Texture loads each run their own coroutine. The queue and
 * loop owner are static, so every caller shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Utils
{
    public class SGUtils
    {
        /// <summary>
        /// One queued image request, holding the UI Image to fill and the URL it loads from.
        /// </summary>
        private class LoadImage
        {
            public Image SourceImage;
            public string ImagePath;
        }

        private static List<LoadImage> loadImages = new List<LoadImage>();

        /// <summary>
        /// The MonoBehaviour the loop last started on; its coroutine ends with it.
        /// </summary>
        private static MonoBehaviour loopOwner;

        public static string GetFileURL(string path)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                return "file://" + path;
            }
            else
            {
                return new System.Uri(path).AbsoluteUri;
            }

        }

        public static string ReadTextFile(string path)
        {
            // Returns an empty string both when the file is missing and when reading throws, so
            // callers can't tell either case from an empty file.
            string content = string.Empty;

            if (File.Exists(path))
            {
                try
                {
                    content = File.ReadAllText(path);
                }
                catch(Exception ex)
                {
                    Debug.Log(ex.Message);
                }
            }

            return content;
        }

        public static void SetImage(MonoBehaviour coroutineService, Image sourceImage, string imagePath)
        {
            if (coroutineService != null)
            {
                LoadImage loadImage = new LoadImage()
                {
                    SourceImage = sourceImage,
                    ImagePath = imagePath,
                };

                //为了解决加载图片absent问题
                loadImages.Add(loadImage);

                // The call that finds the queue empty, or the loop's MonoBehaviour destroyed or
                // inactive (which stops its coroutine), starts the loop on its own MonoBehaviour.
                // Other calls just enqueue and the running loop picks them up.
                if (loadImages.Count == 1 || loopOwner == null || !loopOwner.gameObject.activeInHierarchy)
                {
                    loopOwner = coroutineService;
                    coroutineService.StartCoroutine(IESetImage());
                }
            }
        }

        private static IEnumerator IESetImage()
        {
            // Each pass takes the head of the queue and removes it once its request finishes, on
            // success or failure, so one bad path never stalls later ones. Items added meanwhile
            // are picked up by the same loop.
            while (loadImages.Count > 0)
            {
                LoadImage loadImage = loadImages[0];

                WWW request = new WWW(loadImage.ImagePath);
                yield return request;

                if (string.IsNullOrEmpty(request.error))
                {
                    loadImages.RemoveAt(0);

                    // The texture property makes a new texture on each read, so it is read once.
                    Texture2D texture = request.texture;
                    if (texture != null)
                    {
                        SetImage(loadImage.SourceImage, texture);
                    }
                    else
                    {
                        Debug.LogError("imagePath:" + loadImage.ImagePath + "  can not transform to Texture");
                    }

                }
                else
                {
                    loadImages.RemoveAt(0);

                    Debug.LogError("imagePath:" + loadImage.ImagePath + "  is not valid");
                    Debug.LogError("reqeust.error:" + request.error);
                }

                // The request is disposed on every path before the next item is fetched.
                request.Dispose();
                request = null;
            }
        }

        public static void SetImage(Image sourceImage, Texture2D texture)
        {
            if (sourceImage == null)
            {
                Debug.LogError("SGUtils->SetImage:Image is Empty");
                return;
            }

            if (texture == null)
            {
                Debug.LogError("SGUtils->SetImage:Texture is Empty");
                return;
            }

            // A new sprite covering the whole texture with a centred pivot is created on every
            // call.
            sourceImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
        }

        public static void SetTexture(MonoBehaviour coroutineService, Renderer renderer, string texturePath)
        {
            if (coroutineService != null)
            {
                // There is no queue here: each call runs its own coroutine, so several textures
                // load in parallel and may finish in any order.
                coroutineService.StartCoroutine(IESetTexture(renderer, texturePath));
            }
        }

        private static IEnumerator IESetTexture(Renderer renderer, string texturePath)
        {
            WWW request = new WWW(texturePath);
            yield return request;

            if (string.IsNullOrEmpty(request.error))
            {
                Texture2D texture = request.texture;
                if (texture != null)
                {
                    SetTexture(renderer, texture);
                }
                else
                {
                    Debug.LogError("texturePath:" + texturePath + "  can not transform to Texture");
                }
            }
            else
            {
                Debug.LogError("texturePath:" + texturePath + "  is not valid");
                Debug.LogError("reqeust.error:" + request.error);
            }

            request.Dispose();
            request = null;
        }

        public static void SetTexture(Renderer renderer, Texture tex)
        {
            // Reading renderer.material gives this renderer its own material instance, so other
            // renderers that shared the material keep their texture.
            renderer.material.mainTexture = tex;
        }

        /// <summary>
        /// stringFormat receives {0} persistentDataPath, {1} projectId, {2} fileName. E.g.
        /// "{0}/{1}/{2}" with 5 and "a.png" gives persistentDataPath/5/a.png as a file URL.
        /// </summary>
        public static string FormatPersistentDataPath(string stringFormat, int projectId, string fileName)
        {
            return GetFileURL(string.Format(stringFormat, Application.persistentDataPath, projectId, fileName));
        }

        public static void AddUniquely<T>(List<T> list, T t)
        {
            // List.Contains uses default equality and scans the whole list, so each call is linear
            // in the list length.
            if (!list.Contains(t))
            {
                list.Add(t);
            }
        }

        public static void AddUniquely<K,V>(Dictionary<K, V> dict, K k, V v)
        {
            // An existing key keeps its old value, and the new value is silently ignored.
            if (!dict.ContainsKey(k))
            {
                dict.Add(k, v);
            }
        }
    }
}
