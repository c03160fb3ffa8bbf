using System.Collections.Generic;
using CP.ProChart;
using UnityEngine;

/// <summary>
/// Power and torque of an engine from its torque curve: torque rises from idle to peak rpm and
/// falls to nothing at max rpm, each side bent by its curve bias (0 is straight). The curve is read
/// up to the rpm limiter. Inertia and friction are not used here.
/// </summary>
public class CarEngineHelper
{
	private float idleRpm;
	private float idleRpmTorque;
	private float idleRpmCurveBias;
	private float peakRpm;
	private float peakRpmTorque;
	private float peakRpmCurveBias;
	private float maxRpm;
	private float rpmLimiter;

	public CarEngineHelper(float idleRpm, float idleRpmTorque, float idleRpmCurveBias, float peakRpm, float peakRpmTorque, float peakRpmCurveBias, float maxRpm, float inertia, float frictionTorque, float rotationalFriction, float viscousFriction, float rpmLimiter)
	{
		this.idleRpm = idleRpm;
		this.idleRpmTorque = idleRpmTorque;
		this.idleRpmCurveBias = idleRpmCurveBias;
		this.peakRpm = peakRpm;
		this.peakRpmTorque = peakRpmTorque;
		this.peakRpmCurveBias = peakRpmCurveBias;
		this.maxRpm = maxRpm;
		this.rpmLimiter = rpmLimiter > 0f ? Mathf.Min(rpmLimiter, maxRpm) : maxRpm;
	}

	/// <summary>
	/// The car's engine as it is now, tuning included.
	/// </summary>
	public CarEngineHelper(CarLoader carLoader) : this(carLoader.GetIdleRpm(), carLoader.GetIdleRpmTorque(), carLoader.GetIdleRpmCurveBias(), carLoader.GetPeakRpm(), carLoader.GetPeakRpmTorque(), carLoader.GetPeakRpmCurveBias(), carLoader.GetMaxRpm(), carLoader.GetInertia(), carLoader.GetFrictionTorque(), carLoader.GetRotationalFriction(), carLoader.GetViscousFriction(), carLoader.GetRpmLimiterMax())
	{
	}

	/// <summary>
	/// An engine item, from its engine data.
	/// </summary>
	public CarEngineHelper(string engine) : this(Data(engine, "idleRpm"), Data(engine, "idleRpmTorque"), Data(engine, "idleRpmCurveBias"), Data(engine, "peakRpm"), Data(engine, "peakRpmTorque"), Data(engine, "peakRpmCurveBias"), Data(engine, "maxRpm"), Data(engine, "inertia"), Data(engine, "engineFrictionTorque"), Data(engine, "engineFrictionRotational"), Data(engine, "engineFrictionViscous"), Data(engine, "limiterTriggerRpm"))
	{
	}

	private static float Data(string engine, string key)
	{
		return GameInventory.Get().GetEngineData(engine, key);
	}

	public float GetTorque(float rpm)
	{
		if (rpm <= peakRpm)
		{
			return Mathf.Lerp(idleRpmTorque, peakRpmTorque, Bias(Mathf.Clamp01((rpm - idleRpm) / (peakRpm - idleRpm)), idleRpmCurveBias));
		}
		return Mathf.Lerp(peakRpmTorque, 0f, Bias(Mathf.Clamp01((rpm - peakRpm) / (maxRpm - peakRpm)), peakRpmCurveBias));
	}

	/// <summary>
	/// Power in HP (torque in Nm times rpm / 9549 is kW).
	/// </summary>
	public float GetPower(float rpm)
	{
		return GetTorque(rpm) * rpm / 9549f * 1.341f;
	}

	public float GetMaxPower()
	{
		float max = 0f;
		foreach (float rpm in Rpms(50f))
		{
			max = Mathf.Max(max, GetPower(rpm));
		}
		return max;
	}

	public float GetMaxTorque()
	{
		float max = 0f;
		foreach (float rpm in Rpms(50f))
		{
			max = Mathf.Max(max, GetTorque(rpm));
		}
		return max;
	}

	public string GetMaxPowerAsString()
	{
		return Mathf.RoundToInt(GetMaxPower()) + " HP";
	}

	/// <summary>
	/// Nm, or lb-ft without metric units.
	/// </summary>
	public string GetMaxTorqueAsString()
	{
		return GameSettings.MetricUnits ? Mathf.RoundToInt(GetMaxTorque()) + " Nm" : Mathf.RoundToInt(GetMaxTorque() * 0.7376f) + " lb-ft";
	}

	/// <summary>
	/// Line 0 is the power, line 1 the torque, at 20 points from idle to the limiter.
	/// </summary>
	public void DrawPowerTorqueChart(LineChart chart, Color powerColor, Color torqueColor)
	{
		chart.chartData.Clear();
		int i = 0;
		foreach (float rpm in Rpms((rpmLimiter - idleRpm) / 19f))
		{
			chart.chartData[0, i] = GetPower(rpm);
			chart.chartData[1, i] = GetTorque(rpm);
			i++;
		}
		chart.lineColors = new List<Color> { powerColor, torqueColor };
	}

	// bias 0.5 (or none) is a straight line; below bends the curve down, above up.
	private static float Bias(float t, float bias)
	{
		if (bias <= 0f || bias >= 1f)
		{
			return t;
		}
		return t / ((1f / bias - 2f) * (1f - t) + 1f);
	}

	private IEnumerable<float> Rpms(float step)
	{
		if (step <= 0f)
		{
			yield break;
		}
		for (float rpm = idleRpm; rpm <= rpmLimiter + 0.01f; rpm += step)
		{
			yield return rpm;
		}
	}
}
