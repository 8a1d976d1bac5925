/*
 * Holds no state; the constructor, Initialize and Dispose all have empty bodies.
 */
using System;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.Controllers
{
    public class LoadController : IInitializable, IDisposable
    {

        public LoadController()
        {

        }

        public void Initialize()
        {

        }

        public void Dispose()
        {

        }
    }
}
