namespace TALVORA.Http.Status {
	/// <summary>
	/// res_code values of a reply.
	/// </summary>
	public static class ErrorFlag {
		public const int NONE = 0;
	}
}
