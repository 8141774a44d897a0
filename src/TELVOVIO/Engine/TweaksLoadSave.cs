/*
 * Saves and restores InGameTweaker record values in the binary file TweakerData.twk under
 * persistentDataPath. SaveTweaks writes an int version and an int count, then a float value and a
 * string name for each record. LoadTweaks reads the same layout back and applies each value to the
 * record at the same index when the names match. TweakableDataList also implements ISerializable
 * with keyed entries, and the binder resolves type names against the executing assembly; the save
 * and load methods use BinaryWriter and BinaryReader directly instead.
 */
using System.Security;
using System.Security.Permissions;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace TELVOVIO.Engine
{
	public class TweakableData
	{
	    public float _fValue = default(float);
	    public string _sName = string.Empty;
	}

	[Serializable]
	public class TweakableDataList : ISerializable
	{
		public int _iVersion = default(int);
		public int _iNbOfElement = default(int);

		public TweakableData[] _aDatas;
	    
		/// <summary>
		/// Fills every slot with a new TweakableData, so callers can set fields without null
		/// checks.
		/// </summary>
		public TweakableDataList(int p_iNbOfElement)
	    {
	        _iNbOfElement = p_iNbOfElement;
	        _aDatas = new TweakableData[_iNbOfElement];
			for (int i = 0; i < _iNbOfElement; i++) 
			{	
	        	_aDatas[i] = new TweakableData();	
			}
	           
	    }
		
		public TweakableDataList(){}
		
        /// <summary>
        /// Reads the keys Version, Size, DataValue_i and DataName_i, which GetObjectData writes. A
        /// missing key makes GetValue throw.
        /// </summary>
        public TweakableDataList(SerializationInfo info, StreamingContext ctxt)
        {

            //  Read Version
            _iVersion = (int)info.GetValue("Version", typeof(int));

            //  Read Size
            _iNbOfElement = (int)info.GetValue("Size", typeof(int));

            //  Read Data
            _aDatas = new TweakableData[_iNbOfElement];
            for (int i = 0; i < _iNbOfElement; i++)
            {
                _aDatas[i] = new TweakableData();
                _aDatas[i]._fValue = (float)info.GetValue("DataValue_" + i, typeof(float));
                _aDatas[i]._sName = (string)info.GetValue("DataName_" + i, typeof(string));
            }

        }
		
		
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
	        info.AddValue("Version", _iVersion);
	        info.AddValue("Size", _iNbOfElement);

	        for (int i = 0; i < _iNbOfElement; i++)
	        {         
		        info.AddValue("DataValue_" + i, _aDatas[i]._fValue);
		        info.AddValue("DataName_" + i, _aDatas[i]._sName);
	        }
        }
	}


	public class TweakerSaveLoad{

		public TweakerSaveLoad(){}

		public static bool IsThereTweakSave()
		{
			bool bIsDirCreated = Directory.Exists(Application.persistentDataPath);
			if (bIsDirCreated && File.Exists(Application.persistentDataPath + "/TweakerData.twk"))
				return true;
			return false;
		}

		/// <summary>
		/// The version is always 0. FileMode.Create truncates an existing file. A null name is
		/// written as empty, so it loads back as "".
		/// </summary>
		public static void SaveTweaks(List<InGameTweaker.ValueRecord> p_RecordList)
		{
			//  Create Data using Handler's Value
			TweakableDataList cData = new TweakableDataList(p_RecordList.Count);
            cData._iVersion = 0;
            for (int i = 0; i < p_RecordList.Count; i++)
            {
                cData._aDatas[i]._fValue = p_RecordList[i].handler.getValue();
                cData._aDatas[i]._sName = p_RecordList[i].name;
            }

            //  Write the Data
            Stream oStream = File.Open(Application.persistentDataPath + "/TweakerData.twk", FileMode.Create);
            BinaryWriter cWriter = new BinaryWriter(oStream);
            cWriter.Write(cData._iVersion);
            cWriter.Write(cData._iNbOfElement);
            for (int i = 0; i < cData._iNbOfElement; i++)
            {
                cWriter.Write(cData._aDatas[i]._fValue);
                cWriter.Write(cData._aDatas[i]._sName ?? string.Empty);
            }
            cWriter.Close();
        }

		/// <summary>
		/// Returns false without applying anything when the saved count differs from the record
		/// count, or when anything throws, such as a missing or truncated file. Values apply only
		/// where names match at the same index: saved [speed, jump] against records [jump, speed]
		/// applies nothing yet still returns true.
		/// </summary>
		public static bool LoadTweaks(List<InGameTweaker.ValueRecord> p_RecordList)
		{
			try
			{
				//  Read the Data
				TweakableDataList cData = new TweakableDataList();
				Stream oStream = File.Open(Application.persistentDataPath + "/TweakerData.twk", FileMode.Open);
				BinaryReader cReader = new BinaryReader(oStream);
				try
				{
					cData._iVersion = cReader.ReadInt32();
					cData._iNbOfElement = cReader.ReadInt32();

					// The return inside try still runs the finally block, which closes the reader.
					if(p_RecordList.Count != cData._iNbOfElement)
						return false;

					cData._aDatas = new TweakableData[cData._iNbOfElement];
					for (int i = 0; i < cData._iNbOfElement; i++)
					{
						cData._aDatas[i] = new TweakableData();
						cData._aDatas[i]._fValue = cReader.ReadSingle();
						cData._aDatas[i]._sName = cReader.ReadString();
					}
				}
				finally
				{
					cReader.Close();
				}

				//  Link each Record with its Value Handler
				for (int i = 0; i < p_RecordList.Count; i++)
				{
					if(p_RecordList[i].name == cData._aDatas[i]._sName)
					{
						p_RecordList[i].handler.setValue(cData._aDatas[i]._fValue);
					}
				}

				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
	}

	public sealed class TweakerDataVersionDeserializationBinder : SerializationBinder 
	{
		public TweakerDataVersionDeserializationBinder() 
		{
		}
		
		/// <summary>
		/// Ignores the incoming assembly name and looks typeName up in the executing assembly
		/// instead. Returns null when either name is empty or the type is not found.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) 
		{
	        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName)) 
			{
	            Type typeToDeserialize = null;
				
				assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
				
				typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

	            return typeToDeserialize;
	        }
		
			return null;
		}
	}
	
}
