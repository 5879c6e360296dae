/*
 * Defines an AI action whose perform step does nothing.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class AIActionDoNothing : AIAction
    {
        [Header("执行---待机")]
        public int xx;
        /// <summary>
        /// This empty override means running the action changes no state.
        /// </summary>
        public override void PerformAction()
        {
            
        }
    }

}
