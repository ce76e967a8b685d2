using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
public static class DOTweenAnimationExtensions
	{    
		/// <summary>
		/// True if t is T or a subtype; null t gives false.
		/// </summary>
		public static bool IsSameOrSubclassOf<T>( this Component t )
		{
			return ( ( t is T ) == true );
		}
	}
}
