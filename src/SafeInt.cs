/*
 * Wraps an int in a struct that converts implicitly to and from int, so it can be used wherever an
 * int is expected; the number is stored as a plain public field.
 */
namespace MySafeData
{
    public struct SafeInt
    {
        public int Value;

        public SafeInt(int value)
        {
            Value = value;
        }

        public static implicit operator int(SafeInt safe)
        {
            return safe.Value;
        }

        public static implicit operator SafeInt(int value)
        {
            return new SafeInt(value);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
