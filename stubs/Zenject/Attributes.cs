// Working replacement for Zenject's attributes and error: [Inject(Id = ...)], [InjectOptional] and ZenjectException.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
        /// <summary>
        /// Zenject's attribute also takes a Source, limiting where to look; this one has none.
        /// </summary>
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectOptionalAttribute : InjectAttribute
    {
        public InjectOptionalAttribute() { Optional = true; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception innerException) : base(message, innerException) { }
    }

    public interface IInitializable
    {
        void Initialize();
    }
}
