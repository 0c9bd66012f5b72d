/*
 * Text keys for enum members. A member marked [EnumDesc("key")] (one or more texts) gives its
 * text through CCEnum.Get(member, index); a member without the attribute, or an index past its
 * texts, gives the member's name.
 */
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field)]
public class EnumDescAttribute : Attribute
{
	public string[] Descs { get; private set; }

	public EnumDescAttribute(params string[] descs)
	{
		Descs = descs;
	}
}

public static class CCEnum
{
	public static string Get(Enum value, int index = 0)
	{
		string name = value.ToString();
		FieldInfo field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
		if (field == null)
		{
			return name;
		}
		EnumDescAttribute desc = (EnumDescAttribute)Attribute.GetCustomAttribute(field, typeof(EnumDescAttribute));
		if (desc == null || index < 0 || index >= desc.Descs.Length)
		{
			return name;
		}
		return desc.Descs[index];
	}
}
