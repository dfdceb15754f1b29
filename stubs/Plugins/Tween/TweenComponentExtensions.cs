// Stand-in for DaikonForge Tween's component extensions: tweens of a component's property, rotation or scale.
using System;
using System.Reflection;
using DaikonForge.Tween;
using UnityEngine;

public static class TweenComponentExtensions
{
	public static Tween<T> TweenProperty<T>(this Component target, string propertyName)
	{
		PropertyInfo property = null;
		for (Type type = target.GetType(); property == null && type != null; type = type.BaseType)
		{
			property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		}
		if (property == null || property.PropertyType != typeof(T))
		{
			throw new ArgumentException(target.GetType().Name + " has no " + typeof(T).Name + " property " + propertyName);
		}
		return new Tween<T>(target, () => (T) property.GetValue(target, null), value => property.SetValue(target, value, null));
	}

	public static Tween<Vector3> TweenRotation(this Component target, bool useLocalRotation = false)
	{
		Transform transform = target.transform;
		if (useLocalRotation)
		{
			return new Tween<Vector3>(target, () => transform.localEulerAngles, value => transform.localEulerAngles = value);
		}
		return new Tween<Vector3>(target, () => transform.eulerAngles, value => transform.eulerAngles = value);
	}

	public static Tween<Vector3> TweenScale(this Component target)
	{
		Transform transform = target.transform;
		return new Tween<Vector3>(target, () => transform.localScale, value => transform.localScale = value);
	}

	public static Tween<Vector3> TweenScaleFrom(this Component target, Vector3 startValue)
	{
		return target.TweenScale().SetStartValue(startValue);
	}

	public static Tween<Vector3> TweenScaleTo(this Component target, Vector3 endValue)
	{
		return target.TweenScale().SetEndValue(endValue);
	}
}
