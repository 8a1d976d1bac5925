/*
 * Carries the thumbnail path and display name that GetAward fills in for a won trophy.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class GameAwardData
    {
        public string ThumbnailPath;
        public string AwardName;
    }
}
