using System;

namespace BrameTix.Mobile.Annotations
{
    /// <summary>
    /// Specifies the details of an implicitly used symbol.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// C# allows this reference to members declared below. Default is 1 | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Only entity marked with attribute considered used.</summary>
        Access = 1 << 0,
        /// <summary>Indicates implicit assignment to a member.</summary>
        Assign = 1 << 1,
        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 1 << 2,
        /// <summary>Indicates implicit instantiation of a type.</summary>
        InstantiatedNoFixedConstructorSignature = 1 << 3,
    }

    /// <summary>
    /// Specify what is considered used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default equals Itself, which is 1. WithMembers is 3.
        /// </summary>
        Default = Itself,
        Itself = 1 << 0,
        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 1 << 1,
        /// <summary>Entity marked with attribute and all its members are considered used.</summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Plain sequence from 0 to 3. The members are not bits and should not be combined.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>Expression is interpreted as <c>bool</c> value and is asserted to be <c>true</c></summary>
        IS_TRUE = 0,
        /// <summary>Expression is interpreted as <c>bool</c> value and is asserted to be <c>false</c></summary>
        IS_FALSE = 1,
        /// <summary><c>null</c> check is specified. Static code analysis can make conclusion about <c>HasValue</c> property for <c>Nullable&lt;&gt;</c></summary>
        IS_NULL = 2,
        /// <summary>Inverted <c>null</c> check is specified. Static code analysis can make conclusion about <c>HasValue</c> property for <c>Nullable&lt;&gt;</c></summary>
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent is 6, so it includes the ModifyExistingContent bit (2) plus 4.
        /// </summary>
        UpdatedContent = 6
    }
}
