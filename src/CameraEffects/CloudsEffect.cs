/*
 * Drives a clouds post effect. updateOnAwake looks the shader up by its path. updateShader copies
 * every public field into the inherited material under a property of the same name. serialize and
 * _unSerializeImpl write and read the same fields as JSON keys. One string names each value in
 * three places (field, shader property and JSON key), so renaming one means renaming all three.
 */
using ni.camera.effects;
using UnityEngine;
using ni.serialization;

namespace CameraEffects
{
	[ExecuteInEditMode]
	public class CloudsEffect : BaseCameraEffect
	
	{
		public float _Amount = 0.9f;
		public float _Cloudiness = 1.0f;
		public float _Direction;
		public float _Transparancy = 0.25f;
		public float _Switch0;
		public float _Switch1;
		public float _Switch2;
		public float _SwitchColor;
		/// <summary>
		/// Has no initializer, so a new component starts with Unity's default Color, all four
		/// channels zero, until the inspector or _unSerializeImpl sets it.
		/// </summary>
		public Color _Color;
		public float _Speed = 0.001f;
		
		
		public override void updateOnAwake()
		{
			// Shader.Find returns null when no shader with exactly this name is loaded or included
			// in the build, so the string must match the shader's declared name.
			shader = Shader.Find("VellaLio/Clouds/Clouds");
		}

		public override void updateShader()
		{
			material.SetFloat("_Amount", _Amount);
			material.SetFloat("_Cloudiness", _Cloudiness);
			material.SetFloat("_Direction", _Direction);
			material.SetFloat("_Transparancy", _Transparancy);
			material.SetFloat("_Switch0", _Switch0);
			material.SetFloat("_Switch1", _Switch1);
			material.SetFloat("_Switch2", _Switch2);
			material.SetFloat("_SwitchColor", _SwitchColor);
			material.SetColor("_Color", _Color);
			material.SetFloat("_Speed", _Speed);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("_Amount", _Amount);
			serializer.add("_Cloudiness", _Cloudiness);
			serializer.add("_Direction", _Direction);
			serializer.add("_Transparancy", _Transparancy);
			serializer.add("_Switch0", _Switch0);
			serializer.add("_Switch1", _Switch1);
			serializer.add("_Switch2", _Switch2);
			serializer.add("_SwitchColor", _SwitchColor);
			// Color is the only value not stored as a float. It is written as a string and read
			// back with the matching SerializerHelper.colorFromString.
			serializer.add("_Color", SerializerHelper.stringFromColor(_Color));
			serializer.add("_Speed", _Speed);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreated)
		{
			// False is passed up so that onCreated, if the caller asked for it, runs at the end of
			// this method, after the clouds fields are restored.
			base._unSerializeImpl(serializer, false);
			_Amount = serializer.getFloat("_Amount", 0f);
			_Cloudiness = serializer.getFloat("_Cloudiness", 0f);
			_Direction = serializer.getFloat("_Direction", 0f);
			_Transparancy = serializer.getFloat("_Transparancy", 0f);
			_Switch0 = serializer.getFloat("_Switch0", 0f);
			_Switch1 = serializer.getFloat("_Switch1", 0f);
			_Switch2 = serializer.getFloat("_Switch2", 0f);
			_SwitchColor = serializer.getFloat("_SwitchColor", 0f);
			_Color = SerializerHelper.colorFromString(serializer.getString("_Color", ""));
			_Speed = serializer.getFloat("_Speed", 0f);
			if(callOnCreated) {
				onCreated();
			}
		}
	}
}
