/*
 * Adds a generic extension that reports whether a component is an instance of T.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins.Options;
#pragma warning disable 1591

namespace DG.Tweening {
    public static class DOTweenAnimationExtensions {

        public static bool IsSameOrSubclassOf<T>(this Component t){
            return t is T;
        }
    }
}
