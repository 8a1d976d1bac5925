using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Games
{
    /// <summary>
    /// Game控制器实例化工厂
    /// </summary>
    public class GameControllerFactory : Factory<GameObject, IGameController>
    {
    }
}
