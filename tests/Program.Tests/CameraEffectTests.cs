/*
 * Checks that camera effects find their shader on Awake and copy their public float fields to the
 * material under the same names. The effects must also keep those fields and their enabled flag
 * through a JSON save and load. Fields are found by reflection, so a newly declared float field is
 * checked without changing the test.
 */
using System.Reflection;
using CameraEffects;
using ni.camera.effects;
using ni.serialization;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CameraEffectTests
	{
		private static T Wake<T>(string shaderName) where T : BaseCameraEffect
		{
			T effect = new GameObject("cam").AddComponent<T>();
			effect.Awake();
			Assert.Equal(shaderName, effect.getMaterial().shader.name);
			return effect;
		}

		/// <summary>
		/// Gives every float field its own value, then checks that each reaches the material under
		/// the field's name and survives a JSON round trip into a fresh effect.
		/// </summary>
		private static T CheckEffect<T>(string shaderName) where T : BaseCameraEffect
		{
			T effect = Wake<T>(shaderName);
			FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].FieldType == typeof(float))
				{
					// Each value comes from the field's index among all declared public fields, so
					// no two are alike: index 0 gets 0.5 and index 3 gets 1.25.
					fields[i].SetValue(effect, 0.25f * i + 0.5f);
				}
			}
			// Update runs while the effect is disabled, so the material is expected to take the
			// values even then.
			effect.enabled = false;
			effect.Update();

			JsonSerializer saved = new JsonSerializer();
			effect.serialize(saved);
			T copy = Wake<T>(shaderName);
			copy.unSerialize(JsonSerializer.createFromString(saved.ToString()));
			Assert.False(copy.enabled);
			foreach (FieldInfo field in fields)
			{
				if (field.FieldType == typeof(float))
				{
					Assert.Equal((float)field.GetValue(effect), effect.getMaterial().GetFloat(field.Name));
					Assert.Equal((float)field.GetValue(effect), (float)field.GetValue(copy));
					Assert.Equal((float)field.GetValue(effect), copy.getMaterial().GetFloat(field.Name));
				}
			}
			return copy;
		}

		[Fact]
		public void EffectsFindTheirShaderPushTheirFieldsAndRoundTrip()
		{
			Color tint = new Color(0.1f, 0.2f, 0.3f, 0.4f);
			GameObject host = new GameObject("tinted");
			CloudsEffect tinted = host.AddComponent<CloudsEffect>();
			tinted._Color = tint;
			JsonSerializer saved = new JsonSerializer();
			tinted.serialize(saved);
			CloudsEffect clouds = CheckEffect<CloudsEffect>("VellaLio/Clouds/Clouds");
			// Loading a save whose only change is _Color sets the color and puts the floats back
			// to the saved effect's values. So the material reads _Speed 0.001 without another
			// Update.
			clouds.unSerialize(saved);
			Assert.True(clouds._Color == tint);
			Assert.True(clouds.getMaterial().GetColor("_Color") == tint);
			Assert.Equal(0.001f, clouds.getMaterial().GetFloat("_Speed"));

			CheckEffect<GaussianBlurEffect>("VellaLio/Blur/GaussianBlur");
			CheckEffect<SinCosDistortionEffect>("VellaLio/Distortion/SinCosDistortion");
		}
	}
}
