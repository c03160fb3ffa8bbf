/*
 * Holds one car's saved state, including paint, parts, wheels, plates and engine tuning values,
 * and writes or reads it with BinaryFormatter under the profile folder in persistent data. Save
 * and Load build the same path, profileN/fileName, from a profile number and a file name. Load is
 * an instance method that returns a new object rather than filling the caller. It returns a
 * default car with four-element wheel arrays and California plates when the file is absent, empty,
 * just "-", or fails to deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewCarData
{
	public bool Save(int profileID, string fileName)
	{
		string text = Application.persistentDataPath + "/profile" + profileID + "/";
		text += fileName;
		// When the profile folder is missing, a file sitting at that folder path is deleted first
		// so that CreateDirectory below can make the folder.
		if (!Directory.Exists(Path.GetDirectoryName(text)))
		{
			File.Delete(Path.GetDirectoryName(text));
		}
		if (!Directory.Exists(Path.GetDirectoryName(text)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(text));
		}
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream fileStream = File.Open(text, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
		binaryFormatter.Serialize(fileStream, this);
		fileStream.Close();
		return true;
	}

	public NewCarData Load(int profileID, string fileName)
	{
		FileStream fileStream = null;
		string text = Application.persistentDataPath + "/profile" + profileID + "/";
		text += fileName;
		NewCarData newCarData;
		// Helper.ReadAllText is called twice to reject a file whose text is empty or exactly "-".
		// Either case goes to the same default branch as a missing file.
		if (File.Exists(text) && !string.IsNullOrEmpty(Helper.ReadAllText(text)) && Helper.ReadAllText(text) != "-")
		{
			try
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				// The binder only lets NewCarData, strings, primitives, and arrays or List<T> of
				// those be bound, so any other type named in the file throws and lands in the
				// catch.
				binaryFormatter.Binder = new SaveDataBinder(typeof(NewCarData));
				fileStream = File.Open(text, FileMode.OpenOrCreate);
				newCarData = (NewCarData)binaryFormatter.Deserialize(fileStream);
				fileStream.Close();
			}
			catch (Exception ex)
			{
				Debug.LogWarning(text + " " + ex.Message);
				// Unlike the missing-file branch, this default also gets a four-element color
				// array, so GetColor returns transparent black (0,0,0,0).
				newCarData = new NewCarData();
				newCarData.tiresET = new int[4];
				newCarData.wheelsWidth = new int[4];
				newCarData.rimsSize = new int[4];
				newCarData.tiresSize = new int[4];
				newCarData.licensePlateFrontTex = "California";
				newCarData.licensePlateRearTex = "California";
				newCarData.color = new float[4];
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}
		else
		{
			newCarData = new NewCarData();
			newCarData.tiresET = new int[4];
			newCarData.wheelsWidth = new int[4];
			newCarData.rimsSize = new int[4];
			newCarData.tiresSize = new int[4];
			newCarData.licensePlateFrontTex = "California";
			newCarData.licensePlateRearTex = "California";
		}
		return newCarData;
	}

	public void SetColor(Color color)
	{
		this.color = new float[]
		{
			color.r,
			color.g,
			color.b,
			color.a
		};
	}

	/// <summary>
	/// A missing or short color array is replaced in place with four zeros, so the returned color
	/// is (0,0,0,0) and the object is changed as a side effect.
	/// </summary>
	public Color GetColor()
	{
		if (this.color == null || this.color.Length < 4)
		{
			this.color = new float[4];
		}
		return new Color(this.color[0], this.color[1], this.color[2], this.color[3]);
	}

	public void SetFactoryColor(Color color)
	{
		this.factoryColor = new float[]
		{
			color.r,
			color.g,
			color.b,
			color.a
		};
	}

	/// <summary>
	/// Unlike GetColor, this needs a non-null stored array to have at least four entries.
	/// </summary>
	public Color GetFactoryColor()
	{
		if (this.factoryColor == null)
		{
			return new Color(0.8f, 0.8f, 0.8f, 1f);
		}
		Color result = new Color(this.factoryColor[0], this.factoryColor[1], this.factoryColor[2], this.factoryColor[3]);
		// Stored values on the 0-255 byte scale (204,204,204,255) are turned into the same gray on
		// the 0-1 scale, because Color32 converts implicitly to Color (0.8,0.8,0.8,1).
		if (result == new Color(204f, 204f, 204f, 255f))
		{
			return new Color32(204, 204, 204, byte.MaxValue);
		}
		return result;
	}

	public List<bool> switchedList;

	public List<float> conditionList;

	public List<bool> unmountedList;

	public List<string> tunedList;

	public string carToLoad;

	public int place;

	public float[] color;

	public float[] factoryColor;

	public bool customerCar;

	public int orderConnection;

	public float carOilLevel;

	public float carOilCondition;

	public List<float[]> carBodyPartsColors;

	public List<int> paintTypeList;

	public List<string> liveryList;

	public List<float> liveryStrengthList;

	public List<bool> outsaidRustEnabledList;

	public List<int> qualityList;

	public int carFrom;

	public List<string> partsPathList;

	public List<bool> partsExaminedList;

	public List<float> partsConditionList;

	public List<bool> partsUnmountedList;

	public List<int> partsQualityList;

	public List<string> partsTunedList;

	public List<string> partsGroupPath;

	public List<float[]> partsGroupSize;

	public List<float[]> partsColors;

	public List<bool> partsIsPainted;

	public List<int> partsPaintType;

	public int[] tiresET;

	public int[] wheelsWidth;

	public int[] rimsSize;

	public int[] tiresSize;

	public string licensePlateNumberFront;

	public string licensePlateNumberRear;

	public string factoryLicensePlateNumber;

	public int configVersion;

	/// <summary>
	/// These initializers apply only to objects made with new. Deserialization in Load does not run
	/// them, so saved values come back as written.
	/// </summary>
	public string engineSwap = string.Empty;

	public int mileage = -1;

	public string licensePlateFrontTex = "California";

	public string licensePlateRearTex = "California";

	public float idleRpm;

	public float idleRpmTorque;

	public float idleRpmCurveBias;

	public float peakRpm;

	public float peakRpmTorque;

	public float peakRpmCurveBias;

	public float maxRpm;

	public float inertia;

	public float engineFrictionTorque;

	public float engineFrictionRotational;

	public float engineFrictionViscous;

	public float limiterTriggerRpm;

	public float[] gearRatio;

	public float finalDriveRatio;
}
