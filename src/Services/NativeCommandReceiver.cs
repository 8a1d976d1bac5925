/*
 * A Unity component that receives JSON command messages as strings, reads an integer code and a
 * data string from them, and passes both to the injected command service; parse or handling errors
 * are logged as warnings rather than thrown.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Services
{
   public class NativeCommandReceiver : MonoBehaviour
    {
        private ICommandService _commandService;

        /// <summary>
        /// Zenject calls this at injection time; DispatchCommand needs the command service set
        /// before it can forward anything.
        /// </summary>
        [Inject]
        void Construct(ICommandService commandService)
        {
            _commandService = commandService;
        }

        private const string ErrorFormatter = "Native Command Parse Error:{0} With Data: {1}";

        class NativeCommandData
        {
            public int Code;
            public string Data;
        }

        public void DispatchCommand(string data)
        {
            try
            {
                var commandData = JsonConvert.DeserializeObject<NativeCommandData>(data);
                // The integer code is cast to CommandCode without a range check, so any int is
                // passed on.
                _commandService.Handle((CommandCode)(commandData.Code), commandData.Data);

            }
            catch (Exception e)
            {
                // Logs both the error and the raw input so a bad message can be traced.
                Debug.LogWarning(string.Format(ErrorFormatter, e.Message, data));
            }
        }
    }
}
