/*
 * Point types placed in the AR view. TargetPoint holds the id, kind, name, geographic position and
 * activation radius. The subclasses add a rating and business type, comment text and portrait, or
 * a photo path.
 */
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class TargetPoint
    {
        public TargetType PointType;
        public int PointId;
        public string Name;
        public float Longitude;
        public float Latitude;
        public float Altitude;
        public float ActiveRadius;
    }
    
    public class BusinessPoint : TargetPoint
    {
        public int Star;
        public int Distance;
        public BusinessType BusinessType;
    }
    
    public class CommentPoint : TargetPoint
    {
        public string CommentDetail;
        public string PortraitPath;
    }
    
    public class PhotoPoint : TargetPoint
    {
        public string PhotoPath;
    }
    

}
