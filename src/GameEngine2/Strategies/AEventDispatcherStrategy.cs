/*
 * Abstract view strategy whose subclasses take a string parameter array and dispatch it as an
 * event from a coroutine.
 */
using GameEngine2;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public abstract class AEventDispatcherStrategy : AViewStrategy
	{

		protected AEventDispatcherStrategy():base()
        {
        }

        public abstract IEnumerator DispatchEvent( string[] parameters );
	}
}
