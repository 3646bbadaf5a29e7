/*
 * Builds a value identity for an exception from its runtime type's full name plus one text
 * signature per stack frame, so that exceptions of the same type thrown along the same call path
 * compare equal. One constructor derives both parts from a live exception by reflection; the other
 * takes already-known values. Equality compares the type name and the frame list element by
 * element, and the hash combines the same two parts, so descriptors can serve as dictionary keys
 * or for grouping.
 */
namespace ElviLor.Infrastructure.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;

    [DebuggerDisplay("{TypeName,nq}: {FrameSignature[0],nq}")]
    public class ExceptionDescriptor : IEquatable<ExceptionDescriptor>
    {
        #region Fields

        private string typeName;
        private IList<string> frameSignature;
        
        private static Func<StackFrame, MethodBase> selectMethod;
        private static Func<MethodBase, string> selectSignature;
        private static Func<ParameterInfo, string> selectParameterSignature;
        
        #endregion

        #region Properties

        public string TypeName
        {
            get { return this.typeName; }
            private set { this.typeName = value; }
        }

        public IList<string> FrameSignature
        {
            get { return this.frameSignature; }
            private set { this.frameSignature = value; }
        }

        #endregion

        #region Constructors and Destructors

        public ExceptionDescriptor(Exception exception)
        {
            string typeName = exception.GetType().FullName;
            // If GetFrames returns null, this falls back to an empty array, so the query below
            // runs over zero frames and FrameSignature ends up as an empty list.
            StackFrame[] frames = new StackTrace(exception).GetFrames() ?? new StackFrame[0];
            // Each frame becomes "DeclaringType.FullName.Name(ParamType name, ...)"; a method Foo
            // in class N.C taking int x and string s gives "N.C.Foo(Int32 x, String s)". Parameter
            // types use the short Name, and a method without a declaring type is written with
            // "null" in its place.
            IEnumerable<string> frameSignature =
                from frame in frames
                let method = frame.GetMethod()
                let signature = string.Format(
                    "{0}.{1}({2})", method.DeclaringType == null ? "null" : method.DeclaringType.FullName, method.Name, string.Join(", ", 
                    method.GetParameters().Select(parameter => string.Format("{0} {1}", parameter.ParameterType.Name, parameter.Name)).ToArray()))
                select signature;

            this.TypeName = typeName;
            // ToList runs the deferred query once, so the reflection work is not repeated on every
            // later read of FrameSignature.
            this.FrameSignature = frameSignature.ToList();
        }

        public ExceptionDescriptor(string typeName, IList<string> frameSignature)
        {
            this.TypeName = typeName;
            // Keeps the caller's list reference as given, so later changes the caller makes to
            // that list also change this descriptor's equality and hash.
            this.FrameSignature = frameSignature;
        }
        
        #endregion

        #region IEquatable

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((ExceptionDescriptor)obj);
        }

        public bool Equals(ExceptionDescriptor other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(this.TypeName, other.TypeName)
                   && this.FrameSignature.SequenceEqual(other.FrameSignature);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiplications below wrap around on overflow instead of
            // throwing.
            unchecked
            {
                int signatureHash = 0;
                if (this.FrameSignature != null)
                {
                    foreach (string signature in this.FrameSignature)
                    {
                        // This is a rolling hash, so order changes the result; two signatures with
                        // hashes a and b give (0*31+a)*31+b = 31a+b. A null entry adds 0.
                        signatureHash = (signatureHash * 31) + (signature != null ? StringComparer.Ordinal.GetHashCode(signature) : 0);
                    }
                }

                return ((this.TypeName != null ? StringComparer.InvariantCulture.GetHashCode(this.TypeName) : 0) * 397)
                       ^ signatureHash;
            }
        }

        public static bool operator ==(ExceptionDescriptor left, ExceptionDescriptor right)
        {
            // The static object.Equals handles null on either side before calling the override, so
            // two null descriptors are equal and a single null is unequal.
            return Equals(left, right);
        }

        public static bool operator !=(ExceptionDescriptor left, ExceptionDescriptor right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
