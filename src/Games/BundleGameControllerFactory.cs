/*
 * Creates a game controller from a prefab loaded out of an asset bundle by instantiating the
 * prefab through the DI container, which injects it and returns its IGameController component.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Games
{
    /// <summary>
    /// 基于打包AssetBundle读出的GameObject的GameController的Factory
    /// </summary>
    public class BundleGameControllerFactory : IFactory<GameObject, IGameController>
    {
        private DiContainer _container;

        public BundleGameControllerFactory(DiContainer container)
        {
            _container = container;
        }

        public IGameController Create(GameObject param)
        {
            return _container.InstantiatePrefabForComponent<IGameController>(param);
        }
    }
}
