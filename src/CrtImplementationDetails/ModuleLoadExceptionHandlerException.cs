/*
 * Extends ModuleLoadException to keep a second, nested exception beside the primary inner one.
 * GetObjectData stores it under the key "NestedException", and the serialization constructor reads
 * it back under that same key, so the two must stay in step. ToString lays out the runtime type,
 * the message, the inner exception's text and the nested exception's text through formatString. An
 * empty string stands in for any of these that is null.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using System.Security;

namespace CrtImplementationDetails
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The key must match the one GetObjectData writes, or deserialization of this type
			// fails.
			this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			this.NestedException = nestedException;
		}

		public Exception NestedException
		{
			get
			{
				return this.nestedException;
			}
			set
			{
				this.nestedException = value;
			}
		}

		public override string ToString()
		{
			object[] e;
			string t, s;
			if (this.InnerException == null) {
				s = string.Empty;
			} else {
				s = this.InnerException.ToString();
			}
			if (this.NestedException == null) {
				t = string.Empty;
			} else {
				t = this.NestedException.ToString();
			}
			e = new object[4];
			e[0] = base.GetType();
			string what, str, str1;
			if (this.Message == null) {
				str1 = string.Empty;
			} else {
				str1 = this.Message;
			}
			e[1] = str1;
			if (s == null) {
				str = string.Empty;
			} else {
				str = s;
			}
			e[2] = str;
			if (t == null) {
				what = string.Empty;
			} else {
				what = t;
			}
			e[3] = what;
			return string.Format(ModuleLoadExceptionHandlerException.formatString, e);
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data is written first, so the message and inner exception round-trip together
			// with the nested one.
			base.GetObjectData(info, context);
			info.AddValue("NestedException", this.NestedException, typeof(Exception));
		}
	}
}
