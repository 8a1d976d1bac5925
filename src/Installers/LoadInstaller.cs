/*
 * Installer that registers nothing: InstallBindings is empty and its serialized Settings class has
 * no fields, so Setting holds no configuration.
 */
using System;
using Zenject;
using UnityEngine;
using RENNOTIA.Town.VoidAR;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.SceneSignals;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Controllers;
using static RENNOTIA.Town.Signals.LookSignals;

namespace RENNOTIA.Town.Installers
{
    public class LoadInstaller : MonoInstaller<LoadInstaller>
    {
        public LoadInstaller.Settings Setting;

        public override void InstallBindings()
        {
        }

        [Serializable]
        public class Settings
        {
        }
    }
}
