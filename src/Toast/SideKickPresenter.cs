/*
 * Declares an empty MonoBehaviour whose only member is a constructor that does nothing.
 */
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class SideKickPresenter : MonoBehaviour
    {
        public SideKickPresenter()
        {
            
        }
    }

}
