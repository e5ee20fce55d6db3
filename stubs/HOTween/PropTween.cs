// Stand-in for HOTween (Holoville.HOTween): one named field or property of a tween's target and
// the values it runs between (numbers, Vector3, and rotations given as Euler angles).
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	class PropTween
	{
		enum Kind { Number, Vector3, Euler }

		readonly object target;
		readonly PropertyInfo property;
		readonly FieldInfo field;
		readonly Type type;
		readonly Kind kind;
		readonly object value;
		readonly bool isRelative;
		double startNumber;
		double endNumber;
		Vector3 startVector;
		Vector3 endVector;

		PropTween(object p_target, PropertyInfo p_property, FieldInfo p_field, Type p_type, Kind p_kind, object p_value, bool p_isRelative)
		{
			target = p_target;
			property = p_property;
			field = p_field;
			type = p_type;
			kind = p_kind;
			value = p_value;
			isRelative = p_isRelative;
		}

		/// <summary>Null, with a warning, when the target has no such member or it can't be tweened to the value.</summary>
		internal static PropTween Create(object p_target, string p_name, object p_value, bool p_isRelative)
		{
			Type targetType = p_target.GetType();
			PropertyInfo property = null;
			FieldInfo field = null;
			// The most derived declaration wins, as with a member hidden by "new".
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (Type t = targetType; t != null && property == null && field == null; t = t.BaseType) {
				property = t.GetProperty(p_name, flags);
				field = property == null ? t.GetField(p_name, flags) : null;
			}
			Type type = property != null ? property.PropertyType : field != null ? field.FieldType : null;
			Kind kind;
			if ((type == typeof(float) || type == typeof(double) || type == typeof(int)) && p_value is IConvertible) {
				kind = Kind.Number;
			} else if (type == typeof(Vector3) && p_value is Vector3) {
				kind = Kind.Vector3;
			} else if (type == typeof(Quaternion) && p_value is Vector3) {
				kind = Kind.Euler;
			} else {
				Debug.LogWarning("HOTween: " + targetType.Name + "." + p_name + " can't be tweened to " + p_value);
				return null;
			}
			return new PropTween(p_target, property, field, type, kind, p_value, p_isRelative);
		}

		/// <summary>To: from the current value to the given one (or the current one plus it, when relative).</summary>
		internal void StartupTo()
		{
			if (kind == Kind.Number) {
				startNumber = Convert.ToDouble(Get());
				endNumber = isRelative ? startNumber + Convert.ToDouble(value) : Convert.ToDouble(value);
			} else {
				startVector = CurrentVector();
				endVector = isRelative ? startVector + (Vector3)value : (Vector3)value;
			}
		}

		/// <summary>From: from the given value (or the current one plus it, when relative) to the current one.</summary>
		internal void StartupFrom()
		{
			StartupTo();
			double number = startNumber;
			startNumber = endNumber;
			endNumber = number;
			Vector3 vector = startVector;
			startVector = endVector;
			endVector = vector;
		}

		internal void Apply(float p_factor)
		{
			switch (kind) {
			case Kind.Number:
				double number = p_factor == 1 ? endNumber : startNumber + (endNumber - startNumber) * p_factor;
				Set(type == typeof(int) ? (object)(int)Math.Round(number) : Convert.ChangeType(number, type));
				break;
			case Kind.Vector3:
				Set(LerpVector(p_factor));
				break;
			case Kind.Euler:
				Set(Quaternion.Euler(LerpVector(p_factor)));
				break;
			}
		}

		Vector3 LerpVector(float p_factor)
		{
			return p_factor == 1 ? endVector : startVector + (endVector - startVector) * p_factor;
		}

		Vector3 CurrentVector()
		{
			return kind == Kind.Euler ? ((Quaternion)Get()).eulerAngles : (Vector3)Get();
		}

		object Get()
		{
			return property != null ? property.GetValue(target, null) : field.GetValue(target);
		}

		void Set(object p_value)
		{
			if (property != null) {
				property.SetValue(target, p_value, null);
			} else {
				field.SetValue(target, p_value);
			}
		}
	}
}
