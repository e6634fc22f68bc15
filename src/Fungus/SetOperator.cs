/*
 * The operations a variable-setting command can apply: assign, negate, and the four arithmetic
 * operations add, subtract, multiply and divide.
 */
namespace Fungus
{
    /// <summary>
    /// Set operator abstracts the underlying <see cref="Fungus.SetBooleanData"/>, <see cref="Fungus.SetIntegerData"/>, <see cref="Fungus.SetFloatData"/> and <see cref="Fungus.SetStringData"/> representations.
    /// </summary>
    public enum SetOperator
    {
        Assign,
        Negate,
        Add,
        Subtract,
        Multiply,
        Divide
    }
}
