/*
 * Shows the save panel and fills its cloth images from the presenter's picks. It captures a screen
 * region sized from the first cloth, writes it as a PNG under the app's persistent data folder and
 * gives the file to the native service for the photo album and sharing. Start wires the share,
 * cancel and reward buttons, creates the Embroidery folder and finds the root canvas by name, so
 * Start must have run before CaptureScreen. The capture coroutine hides that canvas, waits for the
 * end of the frame, reads the pixels and shows the canvas again. _screenshotPath holds the last
 * saved file and is what every share button sends, so sharing before any save sends an empty path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Embroidery
{
    public class SaveView : MonoBehaviour
    {
        [SerializeField] private GameObject _savePanel;

        [SerializeField] private Button _weiboButton;
        [SerializeField] private Button _wechatButton;
        [SerializeField] private Button _momentsButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _rewardButton;

        [SerializeField] private Transform _cloths;

        private string _screenshotPath = string.Empty;
        /// <summary>
        /// Set in Start to the Embroidery folder under persistentDataPath. SaveScreenshot joins
        /// each file name onto it.
        /// </summary>
        private string _embroideryPath = string.Empty;

        public EventHandler OnReward;

        /// <summary>
        /// Pattern for the time part of a file name. Hour 14, minute 5, second 9 gives 14-05-09,
        /// followed by an underscore and the two-digit day, month and year.
        /// </summary>
        private const string DateFormatter = "HH-mm-ss_dd-MM-yy";
        /// <summary>
        /// The formatted time fills {0}, so each save is a PNG whose name differs only by that time
        /// text.
        /// </summary>
        private const string FileFormatter = "Alvolio_{0}.png";

        private const string title = "title";

        private const string content = "content";

        /// <summary>
        /// The root UI canvas, found in Start by trying "Canvas" and then "GameCanvas". It is
        /// hidden while pixels are read so its contents stay out of the saved image.
        /// </summary>
        private GameObject CanvasGameObject;

        private INativeService _nativeService;

        /// <summary>
        /// Zenject calls this to supply the native service used for saving to the album and
        /// sharing.
        /// </summary>
        [Inject]
        private void Construct(INativeService nativeService)
        {
            _nativeService = nativeService;
        }

        private void Start()
        {
            _weiboButton.onClick.AddListener(() =>
                                             {
                                                 // Each share button passes a platform name string,
                                                 // the latest saved path and the fixed title and
                                                 // content strings to the native service.
                                                 _nativeService.ShareImage("SinaWeibo", _screenshotPath, title, content);
                                                 Singleton<SoundManager>.Instance.PlayClick();
                                             });
            _wechatButton.onClick.AddListener(() =>
                                              {
                                                  _nativeService.ShareImage("Wechat", _screenshotPath, title, content);
                                                  Singleton<SoundManager>.Instance.PlayClick();
                                              });
            _momentsButton.onClick.AddListener(() =>
                                               {
                                                   _nativeService.ShareImage("WechatMoments", _screenshotPath, title,
                                                                             content);
                                                   Singleton<SoundManager>.Instance.PlayClick();
                                               });
            _cancelButton.onClick.AddListener(() =>
                                              {
                                                  // Cancel deactivates the whole view object, not only
                                                  // the panel. Open turns the object back on.
                                                  gameObject.SetActive(false);
                                                  Singleton<SoundManager>.Instance.PlayClick();
                                              });

            _rewardButton.onClick.AddListener(() =>
                                              {
                                                  // Reward only forwards the click to OnReward
                                                  // subscribers. With none attached, the click does
                                                  // nothing and plays no sound.
                                                  if (OnReward != null)
                                                      OnReward(this, EventArgs.Empty);
                                              });

            _embroideryPath = Path.Combine(Application.persistentDataPath, "Embroidery");
            // The folder is created once here, and SaveScreenshot writes into it without checking
            // again.
            if (!Directory.Exists(_embroideryPath))
                Directory.CreateDirectory(_embroideryPath);

            CanvasGameObject = GameObject.Find("Canvas");
            if (CanvasGameObject == null)
                CanvasGameObject = GameObject.Find("GameCanvas");
        }

        /// <summary>
        /// Copies sprite and tint onto the child Images of _cloths by index. Children past the end
        /// of the list keep their previous look, and list entries past the child count are ignored.
        /// For example, with 3 children and 2 picks, only children 0 and 1 change.
        /// </summary>
        public void SetCloths(List<SelectedCloth> selectedCloths)
        {
            for (int i = 0; i < _cloths.childCount; i++)
            {
                if (i < selectedCloths.Count)
                {
                    var clothImage = _cloths.GetChild(i).GetComponent<Image>();
                    clothImage.sprite = selectedCloths[i].SelectedSprite;
                    clothImage.color = selectedCloths[i].SelectedColor;
                }
            }
        }

        public void CaptureScreen()
        {
            StartCoroutine(IECaptureScreen());
        }


        private IEnumerator IECaptureScreen()
        {
            // The canvas is hidden first, and the wait until end of frame lets rendering finish
            // without it before ReadPixels reads the frame.
            CanvasGameObject.SetActive(false);
            yield return new WaitForEndOfFrame();

            // The first cloth child alone sets the capture size. That child's sizeDelta is
            // multiplied by the canvas x scale, so a 600x800 rect at scale 1.5 gives a 900x1200
            // texture.
            var rect = _cloths.GetChild(0).GetComponent<RectTransform>();
            var canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            var scale = canvasRect.localScale.x;
            int width = (int)(rect.sizeDelta.x * scale);
            int height = (int)(rect.sizeDelta.y * scale);

            // RGB24 has no alpha channel, so the saved PNG is opaque.
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

            // The region is centered horizontally. Because y counts up from the bottom of the
            // screen, the region's top sits |anchoredPosition.y|*scale below the screen top. With
            // screen height 2000, anchored y -100, scale 1.5 and height 1200, y = 2000 - 150 -
            // 1200 = 650.
            int x = (Screen.width - width) / 2;
            int y = Screen.height - (int)(Mathf.Abs(rect.anchoredPosition.y) * scale) - height;

            texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
            texture.Apply();


            // The canvas is shown again before the file write, so the UI returns as soon as the
            // pixels are read.
            CanvasGameObject.SetActive(true);

            SaveScreenshot(texture);
            // The texture is destroyed right after SaveScreenshot encodes it. Only the PNG file
            // and _screenshotPath remain.
            Destroy(texture);
        }

        /// <summary>
        /// Builds one image by stacking each cloth's sprite texture in child order with plain
        /// source-over blending, ignoring the Image tints, and saves it. All sprites must be the
        /// same size, or AlphaBlend returns null.
        /// </summary>
        private IEnumerator IEWriteTextureWithoutColor()
        {
            var clothImage = _cloths.GetChild(0).GetComponent<Image>();
            Texture2D texture2D = null;
            var textureColor = Color.clear;

            Texture2D tempTexture2D = null;
            for (int i = 0; i < _cloths.childCount; i++)
            {
                clothImage = _cloths.GetChild(i).GetComponent<Image>();
                if (i == 0)
                {
                    texture2D = Sprite2Texture2D(clothImage.sprite);
                }
                else
                {
                    tempTexture2D = Sprite2Texture2D(clothImage.sprite);
                    texture2D = AlphaBlend(texture2D, tempTexture2D);
                }
            }

            SaveScreenshot(texture2D);

            yield return null;
        }


        /// <summary>
        /// Stacks the layers in the same order, but multiplies each layer's visible pixels by its
        /// Image color first. Child 0 is blended over a fully transparent texture of its own size,
        /// so its tint is applied the same way as every later layer's.
        /// </summary>
        private IEnumerator IEWriteTexture()
        {
            var clothImage = _cloths.GetChild(0).GetComponent<Image>();
            Texture2D texture2D = null;
            var textureColor = Color.clear;

            Texture2D tempTexture2D = null;
            for (int i = 0; i < _cloths.childCount; i++)
            {
                clothImage = _cloths.GetChild(i).GetComponent<Image>();
                if (i == 0)
                {
                    texture2D = Sprite2Texture2D(clothImage.sprite);
                    textureColor = _cloths.GetChild(i).GetComponent<Image>().color;

                    var tex0 = new Texture2D(texture2D.width, texture2D.height, TextureFormat.ARGB32, false);
                    var colors = new Color[texture2D.GetPixels().Length];
                    for (int index = 0; index < colors.Length; index++)
                    {
                        colors[index] = Color.clear;
                    }

                    tex0.SetPixels(colors);

                    texture2D = AlphaBlend(tex0, Color.white, texture2D, textureColor);
                }
                else
                {
                    tempTexture2D = Sprite2Texture2D(clothImage.sprite);
                    textureColor = _cloths.GetChild(i).GetComponent<Image>().color;
                    texture2D = AlphaBlend(texture2D, Color.white, tempTexture2D, textureColor);
                }
            }

            SaveScreenshot(texture2D);

            yield return null;
        }

        /// <summary>
        /// Returns a texture holding only the sprite's pixels. If the sprite's rect width differs
        /// from its texture width, as with an atlas or sliced sheet, the textureRect region is
        /// copied into a new texture. Otherwise the sprite's own texture is returned, so callers
        /// must not modify it. Only the width is compared. GetPixels requires a readable source
        /// texture.
        /// </summary>
        private Texture2D Sprite2Texture2D(Sprite sprite)
        {
            if (sprite.rect.width != sprite.texture.width)
            {
                Texture2D newTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
                var colors = sprite.texture.GetPixels((int)sprite.textureRect.x, ((int)sprite.textureRect.y),
                                                      (int)sprite.textureRect.width, (int)sprite.textureRect.height);
                newTexture.SetPixels(colors);
                newTexture.Apply();
                return newTexture;
            }
            else
                return sprite.texture;
        }

        /// <summary>
        /// Blends texture1 over texture0 pixel by pixel after tinting. The tint multiplies the RGB
        /// of pixels with nonzero alpha and keeps their original alpha. Output alpha is a1 +
        /// (1-a1)*a0, and color is (c1*a1 + c0*a0*(1-a1)) / outAlpha. For example, a1 = 0.5 and a0
        /// = 1 give alpha 1 and color 0.5*c1 + 0.5*c0. A size mismatch logs an error and returns
        /// null.
        /// </summary>
        private Texture2D AlphaBlend(Texture2D texture0, Color textureColor0, Texture2D texture1, Color textureColor1)
        {
            if (texture0.width != texture1.width || texture0.height != texture1.height)
            {
                Debug.LogError("ERROR! Different texture sizes!");
                return null;
            }

            Color[] texture0Colors = texture0.GetPixels();
            Color[] texture1Colors = texture1.GetPixels();
            int texture0ColorsLength = texture0Colors.Length;
            var blendedColors = new Color[texture0ColorsLength];
            for (int i = 0; i < texture0ColorsLength; i++)
            {
                Color texture0Color = texture0Colors[i];
                Color texture1Color = texture1Colors[i];

                if (texture0Color.a != 0)
                {
                    var a = texture0Color.a;
                    texture0Color *= textureColor0;
                    texture0Color.a = a;
                }

                if (texture1Color.a != 0)
                {
                    var a = texture1Color.a;
                    texture1Color *= textureColor1;
                    texture1Color.a = a;
                }

                var srcAlpha = texture1Color.a;
                var dstFactor = 1 - texture1Color.a;
                var outAlpha = srcAlpha + dstFactor * texture0Color.a;
                var outColor = (texture1Color * srcAlpha + texture0Color * texture0Color.a * dstFactor) / outAlpha;
                outColor.a = outAlpha;
                blendedColors[i] = outColor;
            }

            Texture2D texture = new Texture2D(texture0.width, texture1.height);
            texture.SetPixels(blendedColors);
            texture.Apply();

            return texture;
        }

        /// <summary>
        /// Untinted form of the blend above, with the same formula and the same null result when
        /// sizes differ.
        /// </summary>
        private Texture2D AlphaBlend(Texture2D texture0, Texture2D texture1)
        {
            if (texture0.width != texture1.width || texture0.height != texture1.height)
            {
                Debug.LogError("ERROR! Different texture sizes!");
                return null;
            }

            Color[] texture0Colors = texture0.GetPixels();
            Color[] texture1Colors = texture1.GetPixels();
            int texture0ColorsLength = texture0Colors.Length;
            var blendedColors = new Color[texture0ColorsLength];
            for (int i = 0; i < texture0ColorsLength; i++)
            {
                Color texture0Color = texture0Colors[i];
                Color texture1Color = texture1Colors[i];
                var srcAlpha = texture1Color.a;
                var dstFactor = 1 - texture1Color.a;
                var outAlpha = srcAlpha + dstFactor * texture0Color.a;
                var outColor = (texture1Color * srcAlpha + texture0Color * texture0Color.a * dstFactor) / outAlpha;
                outColor.a = outAlpha;
                blendedColors[i] = outColor;
            }

            Texture2D texture = new Texture2D(texture0.width, texture1.height);
            texture.SetPixels(blendedColors);
            texture.Apply();

            return texture;
        }

        /// <summary>
        /// The name has second-level resolution on a 24-hour clock, so two saves in one second
        /// overwrite the same file.
        /// </summary>
        private void SaveScreenshot(Texture2D texture)
        {
            string time = System.DateTime.Now.ToString(DateFormatter);
            string fileName = string.Format(FileFormatter, time);
            // Stored so the share buttons send this newest file.
            _screenshotPath = Path.Combine(_embroideryPath, fileName);
            File.WriteAllBytes(_screenshotPath, texture.EncodeToPNG());
            Debug.Log("_screenshotPath:" + _screenshotPath);

            // The album receives the same file that was just written.
            _nativeService.SavePhotoToAlbum(_screenshotPath);
        }

        public void Open()
        {
            // Cancel hid the whole view, which must be active for the capture coroutine.
            gameObject.SetActive(true);
            _savePanel.SetActive(true);
        }

        public void Close()
        {
            // Close only hides the panel and leaves the view object active, unlike the cancel
            // button.
            _savePanel.SetActive(false);
        }
    }
}
