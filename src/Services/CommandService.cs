/*
 * Keeps one handler per command code and forwards a command's data string to it. The first
 * registration for a code wins; later ones are logged and ignored. Handling or unregistering an
 * unknown code only logs, so callers need no guard.
 */
using System.Collections.Generic;
using RENNOTIA.Town.Common;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class CommandService : ICommandService
    {
        private const string RegisterDuplicated = "Register command handler duplicated with code:{0}";
        private const string MissingCode = "missing commnad been invoked with code:{0}";
        
        private Dictionary<CommandCode, ICommandHandler> _commandHandlers
            = new Dictionary<CommandCode, ICommandHandler>();

        public void Register(CommandCode code, ICommandHandler handler)
        {
            if (!_commandHandlers.ContainsKey(code))
            {
                _commandHandlers.Add(code, handler);
            }
            else
            {
                Debug.Log(string.Format(RegisterDuplicated, code));
            }
        }

        public void Handle(CommandCode code, string data)
        {
            if (_commandHandlers.ContainsKey(code))
            {
                // An exception thrown by Execute propagates to the caller.
                _commandHandlers[code].Execute(data);
            }
            else
            {
                Debug.Log(string.Format(MissingCode, code));
            }
        }

        public void Unregister(CommandCode code)
        {
            if (_commandHandlers.ContainsKey(code))
            {
                _commandHandlers.Remove(code);
            }
            else
            {
                Debug.Log(string.Format(MissingCode, code));
            }
        }
    }
}
