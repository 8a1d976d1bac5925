/*
 * State-machine action that, on entry, switches the scene's ambient lighting to flat mode with the
 * fixed colour below and then ends at once with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Rendering;

namespace RENNOTIA.Town.Embroidery
{
    [Category("Embroidery")]
    public class GamePrepareAction : ActionTask<EmbroideryGameController>
    {
        private readonly Color _environmentColor = new Color(0.702f, 0.702f, 0.702f);

        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            SetEnvironmentLight();
            
            EndAction(true);
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }
        
        private void SetEnvironmentLight()
        {
            // Flat mode makes Unity light the scene with the single ambientLight colour instead of
            // a skybox or a gradient.
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = _environmentColor;
        }
    }
}
