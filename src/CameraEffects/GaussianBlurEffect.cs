/*
 * Drives a Gaussian blur effect. The shader is found by path on awake, the five fields are pushed
 * into the material in updateShader, and the same names serve as JSON keys when saving and
 * loading.
 */
using System;
using ni.camera.effects;
using UnityEngine;
using ni.serialization;

namespace CameraEffects
{
	[ExecuteInEditMode]
	public class GaussianBlurEffect : BaseCameraEffect
	
	{
		/// <summary>
		/// Range only bounds the inspector slider. Values set from code or loaded by
		/// _unSerializeImpl are not clamped, and _Resolution has no Range at all.
		/// </summary>
		[Range(0, 30)]
		public float _Radius = 15.0f;
		public float _Resolution = 800.0f;
		[Range(0, 100)]
		public float _HorizontalStep = 0.5f;
		[Range(0, 100)]
		public float _VerticalStep = 0.5f;
		[Range(0, 2)]
		public float _Brightness = 1.0f;
		
		
		public override void updateOnAwake()
		{
			shader = Shader.Find("VellaLio/Blur/GaussianBlur");
		}

		public override void updateShader()
		{
			material.SetFloat("_Radius", _Radius);
			material.SetFloat("_Resolution", _Resolution);
			material.SetFloat("_HorizontalStep", _HorizontalStep);
			material.SetFloat("_VerticalStep", _VerticalStep);
			material.SetFloat("_Brightness", _Brightness);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("_Radius", _Radius);
			serializer.add("_Resolution", _Resolution);
			serializer.add("_HorizontalStep", _HorizontalStep);
			serializer.add("_VerticalStep", _VerticalStep);
			serializer.add("_Brightness", _Brightness);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreated)
		{
			base._unSerializeImpl(serializer, false);
			// Every key is read with 0f as the second argument, not the initializer values above
			// such as 15 for _Radius.
			_Radius = serializer.getFloat("_Radius", 0f);
			_Resolution = serializer.getFloat("_Resolution", 0f);
			_HorizontalStep = serializer.getFloat("_HorizontalStep", 0f);
			_VerticalStep = serializer.getFloat("_VerticalStep", 0f);
			_Brightness = serializer.getFloat("_Brightness", 0f);
			if(callOnCreated) {
				onCreated();
			}
		}
	}
}
