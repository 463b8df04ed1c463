/*
 * Each frame, including in edit mode, publishes unscaled time divided by 20 as a global shader
 * float, so shaders animate regardless of Time.timeScale.
 */
using UnityEngine;
namespace AllIn1SpriteShader
{
    [ExecuteInEditMode]
    public class SetGlobalTime : MonoBehaviour
    {
        private int globalTime;
        void Start()
        {
            globalTime = Shader.PropertyToID("globalUnscaledTime");
        }

        // Update is called once per frame
        void Update()
        {
            Shader.SetGlobalFloat(globalTime, Time.unscaledTime / 20);
        }
    }
}
