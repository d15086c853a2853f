/*
 * Drives a sine and cosine distortion effect. The shader is located by path on awake. Each
 * updateShader call copies the five float fields into the material under matching property names.
 * serialize and _unSerializeImpl round-trip the fields as JSON keys of the same spelling.
 */
using ni.camera.effects;
using UnityEngine;
using ni.serialization;

namespace CameraEffects
{
	[ExecuteInEditMode]
	public class SinCosDistortionEffect : BaseCameraEffect
	
	{
		public float _AX = 25.0f;
		public float _AY = 25.0f;
		public float _BX = 0.01f;
		public float _BY = 0.01f;
		public float _TimeScale = 1.0f;
		
		
		public override void updateOnAwake()
		{
			shader = Shader.Find("VellaLio/Distortion/SinCosDistortion");
		}

		public override void updateShader()
		{
			material.SetFloat("_AX", _AX);
			material.SetFloat("_AY", _AY);
			material.SetFloat("_BX", _BX);
			material.SetFloat("_BY", _BY);
			material.SetFloat("_TimeScale", _TimeScale);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("_AX", _AX);
			serializer.add("_AY", _AY);
			serializer.add("_BX", _BX);
			serializer.add("_BY", _BY);
			serializer.add("_TimeScale", _TimeScale);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreated)
		{
			// The base restore runs first with false, so any onCreated the caller requested fires
			// below, once _AX through _TimeScale hold their loaded values.
			base._unSerializeImpl(serializer, false);
			_AX = serializer.getFloat("_AX", 0f);
			_AY = serializer.getFloat("_AY", 0f);
			_BX = serializer.getFloat("_BX", 0f);
			_BY = serializer.getFloat("_BY", 0f);
			_TimeScale = serializer.getFloat("_TimeScale", 0f);
			if(callOnCreated) {
				onCreated();
			}
		}
	}
}
