/*
 * Declares a MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Services
{
    public class CoroutineService : MonoBehaviour
    {
   }
}
