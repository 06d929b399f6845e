/*
 * Declares an empty marker attribute that may be applied once per class and that subclasses do not
 * inherit.
 */
using System;

namespace SkyNET.ModuleSDK;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class SkyModuleAttribute : Attribute
{
}
