using System;

namespace ObroTra.Models.Attributes
{
    /// <summary>
    /// A profile field every member must fill.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MandatoryProfileAttribute : Attribute
    {
    }

    /// <summary>
    /// A profile field a VIB member must fill.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MandatoryProfileVIBAttribute : Attribute
    {
    }

    /// <summary>
    /// A profile field a VIC (company) member must fill.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MandatoryProfileVICAttribute : Attribute
    {
    }
}
