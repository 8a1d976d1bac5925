/*
 * Gives the AR view its points of interest and converts geographic positions into scene
 * coordinates. When CheckIsInSelneTec holds, shops come from the host's shop config, comments and
 * photos from JSON files in streaming assets, and models from a fixed list with its own
 * coordinates. Business and model points return synchronously. Comment and photo points are
 * produced by coroutines and delivered through OnCommentDataRead and OnPhotoDataRead. The built-in
 * lists use separate id ranges: 0 to 3 for shops, 4 and 5 for comments, 6 to 8 for photos and 9 to
 * 13 for models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using RENNOTIA.Town.Utils;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    // 前往解析的数据类型
    public class NativeBusinessData
    {
        public int id;
        public string name;
        /// <summary>
        /// Kept as text. GetBusinessDatas converts it with int.Parse before casting to
        /// BusinessType, so non-numeric text throws a FormatException and stops the whole
        /// conversion.
        /// </summary>
        public string type;
        public float longitude;
        public float latitude;
        /// <summary>
        /// Becomes the point's Altitude, while rate becomes Star.
        /// </summary>
        public float height;
        public int rate;
    }
    
    /// <summary>
    /// Supplies the AR points for shops, comments, photos and 3D models. Each call checks
    /// CheckIsInSelneTec to choose between host or streaming-asset data and the built-in point
    /// lists.
    /// </summary>
    public class LookService : ILookService
    {
        private INativeService _nativeService;
        /// <summary>
        /// Runs IEGetCommentDatas and IEGetPhotoDatas, since loading through WWW needs a coroutine
        /// to wait on.
        /// </summary>
        private CoroutineService _coroutineService;

        /// <summary>
        /// File URLs for the comment and photo configs. They are built once in the constructor and
        /// read only on the CheckIsInSelneTec branch.
        /// </summary>
        private string _commentDataConfigPath = string.Empty;
        private string _photoDataConfigPath = string.Empty;
    
        public LookService(INativeService nativeService, CoroutineService coroutineService)
        {
            _nativeService = nativeService;
            _coroutineService = coroutineService;

            _commentDataConfigPath = SGUtils.GetFileURL(Application.streamingAssetsPath + "/Look/Configs/Comments.json");
            _photoDataConfigPath = SGUtils.GetFileURL(Application.streamingAssetsPath + "/Look/Configs/Photos.json");
        }

        /// <summary>
        /// Comment and photo results arrive only through these events, raised a frame or more after
        /// the request. With no subscriber the results are dropped, so subscribe before calling
        /// GetCommentDatas or GetPhotoDatas.
        /// </summary>
        public event EventHandler<CommentPointArg> OnCommentDataRead;
        public event EventHandler<PhotoPointArg> OnPhotoDataRead;

        /// <summary>
        /// 根据经纬度换算出Unity的相对坐标
        /// </summary>
        public Vector3 GetUnityPoint(double targetLongitude, double targetLatitude, out float distance)
        {
            // The location JSON is deserialized without checks, and its doubles are cast to float
            // before reaching the overload below.
            string jsonData = _nativeService.GetCurrentLocation();
            NativeLocation nativeLocation = JsonConvert.DeserializeObject<NativeLocation>(jsonData);
            return GetUnityPoint((float)nativeLocation.Longitude, (float)nativeLocation.Latitude, (float)targetLongitude, (float)targetLatitude, out distance);
        }

        public Vector3 GetUnityPoint(double selfLongitude, double selfLatitude, double targetLongitude, double targetLatitude, out float distance)
        {
            Vector2 from = new Vector2((float)selfLongitude, (float)selfLatitude);
            Vector2 to = new Vector2((float)targetLongitude, (float)targetLatitude);
            // The direction comes from raw degree differences, with longitude on x and latitude on
            // z. The length comes from the native distance instead.
            Vector2 normal = (to - from).normalized;

            // The native call takes latitude before longitude, the reverse of this method's
            // parameter order.
            double realDistance = _nativeService.GetDistanceBetweenTwoPoint(selfLatitude, selfLongitude, targetLatitude, targetLongitude);
            Vector2 unityPoint = normal * (float)realDistance;
            Vector3 finalPoint = new Vector3(unityPoint.x, 0.0f, unityPoint.y);
            // If the two points coincide, normalized gives the zero vector, so the point is the
            // origin while distance keeps the native value.
            distance = (float)realDistance;
            return finalPoint;
        }
        
        /// <summary>
        /// Builds a new list on each call. On the host branch, an empty config or one that
        /// deserializes to null gives an empty list rather than null. Otherwise the four built-in
        /// shops are returned.
        /// </summary>
        public List<BusinessPoint> GetBusinessDatas()
        {
            List<BusinessPoint> newBusinessPoints = null;

            // 判断是否在大陆镜中
            bool isInSelneTec = CheckIsInSelneTec();
            
            if (isInSelneTec)
            {
                newBusinessPoints = new List<BusinessPoint>();
                // The shop config is read as a JSON array of NativeBusinessData objects.
                string configData = _nativeService.GetConfig(ConfigType.Shop);
                if (!string.IsNullOrEmpty(configData))
                {
                    List<NativeBusinessData> businessDatas = JsonConvert.DeserializeObject<List<NativeBusinessData>>(configData);
                    if (businessDatas != null)
                    {
                        for (int index = 0; index < businessDatas.Count; index++)
                        {
                            NativeBusinessData businessData = businessDatas[index];
                            // ActiveRadius is set to 150 only here. The built-in shops below leave
                            // it at the float default of 0.
                            newBusinessPoints.Add(new BusinessPoint()
                            {
                                PointType = TargetType.Business,
                                BusinessType = (BusinessType)int.Parse(businessData.type),
                                Longitude = businessData.longitude,
                                Latitude = businessData.latitude,
                                Name = businessData.name,
                                PointId = businessData.id,
                                Altitude = businessData.height,
                                Star = businessData.rate,
                                ActiveRadius = 150.0f,
                            });
                        }
                    }
                }
            }
            else
            {
                newBusinessPoints = new List<BusinessPoint>()
                {
                    new BusinessPoint()
                    {
                        PointId = 0,
                        PointType = TargetType.Business,
                        Name = "A16",
                        Longitude = 116.336136f,
                        Latitude = 40.057434f,
                        Altitude = 2.0f,
                        Star = 1,
                        BusinessType = BusinessType.Hotel,
                    },
                    new BusinessPoint()
                    {
                        PointId = 1,
                        PointType = TargetType.Business,
                        Name = "新媒体娱乐主题馆",
                        Longitude = 116.33569f,
                        Latitude = 40.058064f,
                        Altitude = 2f,
                        Star = 2,
                        BusinessType = BusinessType.Bar,
                    },
                    new BusinessPoint()
                    {
                        PointId = 2,
                        PointType = TargetType.Business,
                        Name = "美时美家便利店",
                        Longitude = 116.33479f,
                        Latitude = 40.05778f,
                        Altitude = 2.0f,
                        Star = 3,
                        BusinessType = BusinessType.Restaurant,
                    },
                    new BusinessPoint()
                    {
                        PointId = 3,
                        PointType = TargetType.Business,
                        Name = "我的测试地点",
                        Longitude = 116.336f,
                        Latitude = 40.057198f,
                        Altitude = 2.0f,
                        Star = 5,
                        BusinessType = BusinessType.Shop,
                    }
                };
            }

            // Never null, because both branches assign a list before this return.
            return newBusinessPoints;
        }
        
        /// <summary>
        /// Returns at once; the list arrives later through OnCommentDataRead.
        /// </summary>
        public void GetCommentDatas()
        {
            _coroutineService.StartCoroutine(IEGetCommentDatas());
        }
        
        /// <summary>
        /// Returns at once; the list arrives later through OnPhotoDataRead.
        /// </summary>
        public void GetPhotoDatas()
        {
            _coroutineService.StartCoroutine(IEGetPhotoDatas());
        }
        
        /// <summary>
        /// Both branches give the same five models, ids 9 to 13, with the same names, model paths,
        /// zero offsets and radius 50. Only longitude and latitude differ.
        /// </summary>
        public List<ModelPoint> GetModelDatas()
        {
            List<ModelPoint> newModelPoints = null;

            // 判断是否在大陆镜中
            bool isInSelneTec = CheckIsInSelneTec();
            
            if (isInSelneTec)
            {
                // Model points use an ActiveRadius of 50, a third of the 150 given to host shops,
                // comments and photos.
                newModelPoints = new List<ModelPoint>()
                {
                    new ModelPoint()
                    {
                        PointId = 9,
                        Longitude = 101.5233841f,
                        Latitude = 25.0635688f,
                        Altitude = 10f,
                        Name = "SolarSystem",
                        ModelPath = "Look/SolarSystem",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 10,
                        Longitude = 101.52324f,
                        Latitude = 25.0640951f,
                        Altitude = 5,
                        Name = "Calabash",
                        ModelPath = "Look/Calabash",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 11,
                        Longitude = 101.524117f,
                        Latitude = 25.06308f,
                        Altitude = 5,
                        Name = "Dragon",
                        ModelPath = "Look/Dragon",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 12,
                        Longitude = 101.523705f,
                        Latitude = 25.0638123f,
                        Altitude = 1,
                        Name = "Quaveza",
                        ModelPath = "Look/Quaveza",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 13,
                        Longitude = 101.524636f,
                        Latitude = 25.0640221f,
                        Altitude = 8,
                        Name = "Galaxy",
                        ModelPath = "Look/Galaxy",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                };
            }
            else
            {
                newModelPoints = new List<ModelPoint>()
                {
                    new ModelPoint()
                    {
                        PointId = 9,
                        Longitude = 116.335182f,
                        Latitude = 40.057575f,
                        Altitude = 10f,
                        Name = "SolarSystem",
                        ModelPath = "Look/SolarSystem",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 10,
                        Longitude = 116.335658f,
                        Latitude = 40.057236f,
                        Altitude = 5,
                        Name = "Calabash",
                        ModelPath = "Look/Calabash",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 11,
                        Longitude = 116.336494f,
                        Latitude = 40.057712f,
                        Altitude = 5,
                        Name = "Dragon",
                        ModelPath = "Look/Dragon",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 12,
                        Longitude = 116.335594f,
                        Latitude = 40.057362f,
                        Altitude = 1,
                        Name = "Quaveza",
                        ModelPath = "Look/Quaveza",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                    new ModelPoint()
                    {
                        PointId = 13,
                        Longitude = 116.335419f,
                        Latitude = 40.057915f,
                        Altitude = 8,
                        Name = "Galaxy",
                        ModelPath = "Look/Galaxy",
                        PositionOffset =  Vector3.zero,
                        EulerOffset = Vector3.zero,
                        PointType = TargetType.Model,
                        ActiveRadius = 50.0f,
                    },
                };
            }

            return newModelPoints;
        }

        /// <summary>
        /// Floors both coordinates, so it is true only for longitude in [101, 102) and latitude in
        /// [25, 26). Example: 101.52 and 25.06 give true, while 116.33 and 40.05 give false; a
        /// longitude of -0.5 floors to -1. The location is fetched anew on every call, so
        /// consecutive data calls can take different branches if the device moves.
        /// </summary>
        private bool CheckIsInSelneTec()
        {
            string jsonData = _nativeService.GetCurrentLocation();
            NativeLocation nativeLocation = JsonConvert.DeserializeObject<NativeLocation>(jsonData);
            if (Mathf.FloorToInt((float)nativeLocation.Longitude) == 101 && 
                Mathf.FloorToInt((float)nativeLocation.Latitude) == 25)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Both branches yield before raising the event, so listeners are never called from inside
        /// GetCommentDatas itself.
        /// </summary>
        private IEnumerator IEGetCommentDatas()
        {
            List<CommentPoint> targetPoints = null;
            
            // 判断是否在大陆镜中
            bool isInSelneTec = CheckIsInSelneTec();
            
            if (isInSelneTec)
            {
                // Waits for the streaming-asset read, then parses its text directly into
                // CommentPoint objects. The JSON keys must therefore match the TargetPoint and
                // CommentPoint field names.
                WWW www = new WWW(_commentDataConfigPath);
                yield return www;
			
                targetPoints = JsonConvert.DeserializeObject<List<CommentPoint>>(www.text);
                // Disposed only after its text has been read.
                www.Dispose();
            }
            else
            {
                // Waits one frame so the built-in path also delivers after the call returns,
                // matching the timing of the file path.
                yield return null;
                
                targetPoints = new List<CommentPoint>()
                {
                    new CommentPoint()
                    {
                        // Both built-in comments share the Name "Comment1", so PointId is what
                        // tells them apart.
                        PointId = 4,
                        Longitude = 116.335686f,
                        Latitude = 40.057583f,
                        Altitude = 3.0f,
                        Name = "Comment1",
                        CommentDetail = "这里真是太好玩了!!!",
                        PortraitPath = "http://tx.haiqq.com/uploads/allimg/170807/0J00A117-0.jpg",
                        PointType = TargetType.Comment,
                        ActiveRadius = 150.0f,
                    },
                    new CommentPoint()
                    {
                        PointId = 5,
                        Longitude = 116.336350f,
                        Latitude = 40.057674f,
                        Altitude = 3.0f,
                        Name = "Comment1",
                        CommentDetail = "我的天堂耶一耶!!!",
                        PortraitPath = "http://tx.haiqq.com/uploads/allimg/170807/0J0064B2-1.jpg",
                        PointType = TargetType.Comment,
                        ActiveRadius = 150.0f,
                    }
                };
            }

            // Null-conditional invoke: without a subscriber the list is discarded.
            OnCommentDataRead?.Invoke(this, new CommentPointArg()
            {
                CommentPoints = targetPoints
            });
        }

        /// <summary>
        /// Follows the same flow as IEGetCommentDatas. It reads the photos config into PhotoPoint
        /// objects or uses the three built-in photos, ids 6 to 8.
        /// </summary>
        private IEnumerator IEGetPhotoDatas()
        {
            List<PhotoPoint> targetPoints = null;
            
            // 判断是否在大陆镜中
            bool isInSelneTec = CheckIsInSelneTec();
            
            if (isInSelneTec)
            {
                WWW www = new WWW(_photoDataConfigPath);
                yield return www;
			
                targetPoints = JsonConvert.DeserializeObject<List<PhotoPoint>>(www.text);
                www.Dispose();
            }
            else
            {
                yield return null;
                
                targetPoints = new List<PhotoPoint>()
                {
                    new PhotoPoint()
                    {
                        PointId = 6,
                        Longitude = 116.335678f,
                        Latitude = 40.057728f,
                        Altitude = 1.0f,
                        Name = "Photo1",
                        PhotoPath = "http://www.mangowed.com/uploads/allimg/140111/1-1401111IQU41.jpg",
                        PointType = TargetType.Photo,
                        ActiveRadius = 150.0f,
                    },
                    new PhotoPoint()
                    {
                        PointId = 7,
                        Longitude = 116.335641f,
                        Latitude = 40.057728f,
                        Altitude = 1.0f,
                        Name = "Photo2",
                        PhotoPath = "http://www.mangowed.com/uploads/allimg/140111/1-1401111IS3U3.jpg",
                        PointType = TargetType.Photo,
                        ActiveRadius = 150.0f,
                    },
                    new PhotoPoint()
                    {
                        PointId = 8,
                        Longitude = 116.335536f,
                        Latitude = 40.057457f,
                        Altitude = 1.0f,
                        Name = "Photo3",
                        PhotoPath = "http://www.mangowed.com/uploads/allimg/140111/1-1401111IR5G5.jpg",
                        PointType = TargetType.Photo,
                        ActiveRadius = 150.0f,
                    }
                };
            }

            // Raised once per GetPhotoDatas call, so overlapping calls each raise their own event.
            OnPhotoDataRead?.Invoke(this, new PhotoPointArg()
            {
                PhotoPoints = targetPoints
            });
        }
    }
}
