/*
 * Keeps a static, process-wide registry of coroutines grouped by the MonoBehaviour that started
 * them. Callers register each routine after starting it and may drop single entries.
 * StopAndRemoveCoroutines takes the owner's list out of the registry, then stops every listed
 * routine on that owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2 
{
	public class CoroutineManager
	{
		public CoroutineManager (){}
		
		public static Dictionary<MonoBehaviour, List<Coroutine>> CoroutineListDictionary = new Dictionary<MonoBehaviour, List<Coroutine>>();
		
		public static void AddCoroutine(MonoBehaviour key, Coroutine routine){
			List<Coroutine> Routines;
			if(CoroutineListDictionary.ContainsKey(key)){
				Routines = CoroutineListDictionary[key];
			}else{
				Routines = new List<Coroutine>();
				CoroutineListDictionary.Add(key, Routines);
			}
			
			Routines.Add(routine);	
		}
		
		/// <summary>
		/// An unknown key falls back to an empty list, so removing from an unregistered owner does
		/// nothing.
		/// </summary>
		public static void RemoveCoroutine(MonoBehaviour key, Coroutine coroutine){
			List<Coroutine> Routines = new List<Coroutine>();
			
			
			if(CoroutineListDictionary.ContainsKey(key)){
				Routines = CoroutineListDictionary[key];
			}
			
			if(Routines.Contains(coroutine)){
				Routines.Remove(coroutine);
			}
		}
		
		public static void StopAndRemoveCoroutines(MonoBehaviour key){
			List<Coroutine> Routines = new List<Coroutine>();
			
			if(CoroutineListDictionary.ContainsKey(key)){
				Routines = CoroutineListDictionary[key];
				CoroutineListDictionary.Remove(key);
			}
			
			foreach(Coroutine routine in Routines){
				key.StopCoroutine(routine);
			}	
		}
	}
}
