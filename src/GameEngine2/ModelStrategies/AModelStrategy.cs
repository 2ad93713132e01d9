/*
 * Gives data-model classes reflection-based helpers for merging, checking and reading their own
 * members. Subclasses override serializeType and overwriteType to choose behaviour, and callers
 * can override either one per call. insertPreviousData fills null properties from an earlier
 * instance, determineDataResponse reports whether any property holds data, and getData reads
 * public fields by type or by name.
 */
using GameEngine2;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameEngine2.ModelStrategies
{
    public abstract class AModelStrategy
    {
		public int deserializeTime = 0;

        protected AModelStrategy(){}
		
		#region :Virutal Functions:
		//Marks the Desired Serialization Standard
		protected virtual eSerializeType serializeType
		{
			get{return eSerializeType.eSerializeAll;}
		}
		
		//Marks the Overwrite Quality of the DataModel
		protected virtual eOverwriteType overwriteType
		{
			get{return eOverwriteType.eOverwriteNone;}
		}
		#endregion
		
		/// <summary>
		/// Copies only under eSerializePartial: each public property that is null here takes
		/// input's value. Because the PropertyInfo comes from this object's type, input must be of
		/// that type or derived from it.
		/// </summary>
		public void insertPreviousData(AModelStrategy input, 
			eSerializeType overrideSerialize = eSerializeType.eEmpty)
		{
			eSerializeType _serializeType = this.serializeType;
			
			if (overrideSerialize != eSerializeType.eEmpty)
			{	_serializeType = overrideSerialize; }
			
			if (input != null && _serializeType == eSerializeType.eSerializePartial)
			{
				foreach (PropertyInfo _property in GetType().GetProperties())
				{
					if (_property.GetValue(this, null) == null)
					{
						_property.SetValue(this, _property.GetValue(input, null), null);
					}
				}
			}
		}

		/// <summary>
		/// Any non-null public property counts as data. With none, eOverwriteClean gives
		/// eNoDataRecievedClear and every other overwrite type gives eNoDataRecievedLeave.
		/// </summary>
		public eDataRecievedResponse determineDataResponse(
			eOverwriteType overrideOverwrite = eOverwriteType.eEmpty)
		{
			eOverwriteType _overwriteType = this.overwriteType;
			
			if (overrideOverwrite != eOverwriteType.eEmpty) 
			{	_overwriteType = overrideOverwrite; }
			
			bool _hasData = false;
			
			foreach (PropertyInfo _property in GetType().GetProperties())
			{
				if (_property.Name == String.Empty)
				{	continue; } 
				else if (_property.GetValue(this, null) != null)
				{
					_hasData = true;
					break;
				}
			}
				
			if (_hasData == false)
			{
				if(_overwriteType == eOverwriteType.eOverwriteClean)
				{ 	return eDataRecievedResponse.eNoDataRecievedClear; }
				else
				{	return eDataRecievedResponse.eNoDataRecievedLeave; }
			}
			
			return eDataRecievedResponse.eDataRecieved;
		}
		
		public eOverwriteType shouldClear()
		{
			return this.overwriteType;
		}
		
		/// <summary>
		/// With no name, every public field is tested and the last one holding a T wins; if none
		/// match, default(T) is returned. A null field never matches, since "is" is false for null.
		/// </summary>
		public T getData<T>(string name = "")
		{
			T _result = default(T);
			
			if (name == String.Empty)
			{
				var _typedFields = GetType().GetFields();

                foreach (var _typedfield in _typedFields)
                {
                    if((_typedfield.GetValue(this)) is T)
                    {
                        _result = (T)_typedfield.GetValue(this);
                    }
                }
			}
			else
			{
				var _typedField = GetType().GetField(name);
				
				if (_typedField.GetValue(this) is T)
				{
					_result = ((T)_typedField.GetValue(this));
				}
			}
			
			return _result;
		}
		
		public Dictionary<String, String> getRemappedFields()
		{
			return null;
		}
		
		/**
		 * This function should be overriden as necessary.
		 */
		public virtual void processData(){}
		
		/**
		 * This function should be overriden as necessary.
		 */
		public virtual AModelStrategy translateData()
		{
			return null;
		}

    }
    
}
