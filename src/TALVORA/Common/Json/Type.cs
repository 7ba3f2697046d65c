/*
 * JSON value kinds; Invalid is -1, so Null through Boolean take 0 to 6.
 */
namespace TALVORA.Common.Json
{
	using System;
	using System.Collections.Generic;
	
	public enum Type : int
	{
		  Invalid	 = -1
		, Null
		, Dictionary
		, Array
		, String
		, Floating
		, Integer
		, Boolean
	}
}
