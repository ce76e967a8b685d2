/*
 * Adds an extension that tests whether a component can be cast to type T.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;

namespace DG.Tweening
{
public static class DOTweenAnimationExtensions
	{    
		public static bool IsSameOrSubclassOf<T>( this Component t )
		{
			return ( ( t is T ) == true );
		}
	}
}
