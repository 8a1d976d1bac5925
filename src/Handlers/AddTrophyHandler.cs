using RENNOTIA.Town.Services;
using Newtonsoft.Json;
using UnityEngine;

namespace RENNOTIA.Town.Handlers
{
    /// <summary>
    /// 添加奖杯信息处理器
    /// </summary>
    public class AddTrophyHandler: ICommandHandler
    {
        private ITrophyService _trophyService;

        public AddTrophyHandler(ITrophyService trophyService)
        {
            _trophyService = trophyService;
        }

        public void Execute(string data)
        {
            try
            {
                // Invalid JSON is logged and rethrown, so the caller sees the failure; a missing
                // TrophyId field yields 0.
                var parameter = JsonConvert.DeserializeObject<Parameter>(data);
                _trophyService.AddTrophy(parameter.TrophyId);
            }
            catch (System.Exception e)
            {
                Debug.Log("AddTrophy parameter error! "+e.Message);
                throw;
            }
           
        }
        class Parameter
        {
            public int TrophyId;
        }
    }
}
