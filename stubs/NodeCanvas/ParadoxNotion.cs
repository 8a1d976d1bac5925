// Working replacement for ParadoxNotion's editor attributes (Category, Description, Name, Icon, RequiredField): markers only.
using System;

namespace ParadoxNotion.Design
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute { public readonly string category; public CategoryAttribute(string category) { this.category = category; } }
    [AttributeUsage(AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute { public readonly string description; public DescriptionAttribute(string description) { this.description = description; } }
    /// <summary>
    /// Nothing here reads this: a task's name stays its type name, whereas NodeCanvas shows the
    /// name given here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NameAttribute : Attribute { public readonly string name; public NameAttribute(string name) { this.name = name; } }
    [AttributeUsage(AttributeTargets.Class)]
    public class IconAttribute : Attribute { public readonly string iconName; public IconAttribute(string iconName) { this.iconName = iconName; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute { }
}

namespace ParadoxNotion
{
    /// <summary>How two values compare (src only imports the namespace).</summary>
    public enum CompareMethod { EqualTo, GreaterThan, LessThan, GreaterOrEqualTo, LessOrEqualTo }
}
