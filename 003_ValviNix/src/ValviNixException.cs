using System;

namespace ValviNix
{
	////////////////////////////////////////////////////////////////////////////////
	// Exceptions
	////////////////////////////////////////////////////////////////////////////////
	/// <summary>The class of auth service exceptions.</summary>
	public class ValviNixException : System.Exception
	{
		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		public ValviNixException(string _msg) : this(_msg, null, null)
		{
		}

		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		/// <param name="_inner"><para>An inner exception.</para></param>
		public ValviNixException(string _msg, Exception _inner) : this(_msg, _inner, null)
		{
		}

		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		/// <param name="_inner"><para>An inner exception.</para></param>
		/// <param name="_oLastOut"><para>An output of the previous query.</para></param>
		public ValviNixException(string _msg, Exception _inner, object _oLastOut) : base(_msg, _inner)
		{
			// Kept so that ToString can show the output of the previous query.
			LastRequest = _oLastOut;
		}
		/// <summary><para>A String representation of the exceprion.</para></summary>
		public override string ToString()
		{
			string str = base.ToString();
			if (LastRequest != null)
			{
				// The previous query output goes in brackets on its own line before the usual
				// exception text.
				str = String.Format("[{0}]\n", LastRequest) + str;
			}
			return str;
		}
		/// <summary>An output of the previous query.</summary>
		public object LastRequest { get; set; }
	}
	/// <summary>An exception which means that token is invalid.</summary>
	public class ValviNixInvalidTokenException : ValviNixException
	{
		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		public ValviNixInvalidTokenException(string _msg) : base(_msg) { }

		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		/// <param name="_inner"><para>An inner exception.</para></param>
		public ValviNixInvalidTokenException(string _msg, Exception _inner) : base(_msg, _inner) { }
	}

	/// <summary>An exception which means that the service node is in a maintenance mode.</summary>
	public class CBServerMaintenanceException : ValviNixException
	{
		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		public CBServerMaintenanceException(string _msg) : base(_msg) { }

		/// <summary>The public constructor.</summary>
		/// <param name="_msg"><para>A message for describing the exception.</para></param>
		/// <param name="_inner"><para>An inner exception.</para></param>
		public CBServerMaintenanceException(string _msg, Exception _inner) : base(_msg, _inner) { }
	}
}
