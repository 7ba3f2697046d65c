/*
 * Builds a table of integer arrays from one JSON object, reading it token by token through the
 * TALVORA.Common.Json Reader. The Reader constructor walks the object's keys and hands each key to
 * __parseResponse, which reads that key's value from the reader's current position. The two must
 * stay in step: every branch has to consume exactly the value that belongs to its key before the
 * loop reads the next key. A recognized key whose value is an array fills the field of the same
 * name, and the value of any other key is skipped. Fields whose keys never appear stay null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TALVORA.Common.Json;

namespace Peltevex.Http.Magatama{
	/// <summary>
	/// Plain data holder with all fields public. Nothing here checks array lengths or relates one
	/// array to another, so an index that is valid for one array is not known to be valid for
	/// another.
	/// </summary>
	public class SCBDMagatamaParam{
		/// <summary>
		/// Holds the elements of the JSON "remove_cost" array in their original order. It is null
		/// if the key was absent or its value was not an array.
		/// </summary>
		public int[] remove_cost;
		/// <summary>
		/// enhace_cost_1 through enhace_cost_6 are six separate arrays, one per JSON key with that
		/// suffix. The spelling "enhace" must match the JSON key exactly, because the switch
		/// compares strings with ordinal equality.
		/// </summary>
		public int[] enhace_cost_1;
		public int[] enhace_cost_2;
		public int[] enhace_cost_3;
		public int[] enhace_cost_4;
		public int[] enhace_cost_5;
		public int[] enhace_cost_6;
		/// <summary>
		/// true_upgrade_prob_1 through _6 follow the same pattern. Each is read independently, so
		/// one can be present while another stays null.
		/// </summary>
		public int[] true_upgrade_prob_1;
		public int[] true_upgrade_prob_2;
		public int[] true_upgrade_prob_3;
		public int[] true_upgrade_prob_4;
		public int[] true_upgrade_prob_5;
		public int[] true_upgrade_prob_6;
		/// <summary>
		/// max_lv and true_enhance_lv have no numbered variants, and each comes from a single key.
		/// </summary>
		public int[] max_lv;
		public int[] true_enhance_lv;
		/// <summary>
		/// Six arrays filled from the keys option_open_lv_1 to option_open_lv_6. If a case label
		/// stops matching the JSON key, its field stays null.
		/// </summary>
		public int[] option_open_lv_1;
		public int[] option_open_lv_2;
		public int[] option_open_lv_3;
		public int[] option_open_lv_4;
		public int[] option_open_lv_5;
		public int[] option_open_lv_6;
		/// <summary>
		/// The subparam_up_lv group is parsed the same way as the option groups; only the key
		/// string and the target field differ between branches.
		/// </summary>
		public int[] subparam_up_lv_1;
		public int[] subparam_up_lv_2;
		public int[] subparam_up_lv_3;
		public int[] subparam_up_lv_4;
		public int[] subparam_up_lv_5;
		public int[] subparam_up_lv_6;
		/// <summary>
		/// option_up_lv_1 to _6 end the field list, and their branches are the last ones before the
		/// default case.
		/// </summary>
		public int[] option_up_lv_1;
		public int[] option_up_lv_2;
		public int[] option_up_lv_3;
		public int[] option_up_lv_4;
		public int[] option_up_lv_5;
		public int[] option_up_lv_6;
		/// <summary>
		/// Leaves every array null, for callers that fill the fields directly.
		/// </summary>
		public SCBDMagatamaParam(){}
		/// <summary>
		/// Reads one JSON object from the reader's current position up to its closing brace,
		/// passing each key to __parseResponse.
		/// </summary>
		public SCBDMagatamaParam(Reader __reader){
			// A null reader gives the same all-null object as the parameterless constructor.
			if(__reader == null){return;}
			// Each pass consumes one key. The value after it is consumed inside __parseResponse,
			// so the next GetToken here lands on the following key or on the closing brace.
			while(true){
				Token t = __reader.GetToken();
				// Skipping the opening brace lets the reader start either just before it or just
				// after it.
				if(t.type == Token.Type.ObjectBegin){continue;}
				// The closing brace ends parsing and leaves the reader just past this object for
				// the caller.
				if(t.type == Token.Type.ObjectEnd){break;}
				// Any other token is treated as a key. For {"max_lv":[1,2]} the sequence is
				// ObjectBegin, then key "max_lv" handled here, then ObjectEnd.
				__parseResponse(t.GetString(),__reader);
			}
		}

		/// <summary>
		/// Virtual, so a subclass can add keys and pass the rest back here. The reader sits just
		/// after __key, and each branch must consume that key's whole value; otherwise the
		/// constructor's loop would read a value token as the next key.
		/// </summary>
		protected virtual void __parseResponse(string __key,Reader __reader){
			switch(__key){
				// Every array branch below has this same shape and differs only in the key string
				// and the target field.
				case "remove_cost":{
					// The first token of the value decides the path. ArrayBegin is parsed, while
					// ArrayEnd, Error or any other type leaves remove_cost unchanged.
					Token t = __reader.GetToken();
					// This break leaves the switch, not a loop, so the field keeps whatever value
					// it had, which is null on a first read.
					if(t.type == Token.Type.ArrayEnd){ break; }
					// On an Error token the branch assigns nothing. The constructor's loop then
					// carries on reading from wherever the reader stands.
					if(t.type == Token.Type.Error){ break; }
					// A scalar value such as 5 is consumed by the GetToken above and ignored, so
					// the field is not set.
					if(t.type == Token.Type.ArrayBegin){
						// Elements are collected in a list because the count is only known once
						// ArrayEnd arrives.
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						// Every token up to the closing bracket is read as one integer element.
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							// An Error part way through the array stops reading but still reaches
							// the assignment. For example, 3, then 5, then an Error token gives
							// remove_cost = {3, 5}.
							if(t.type == Token.Type.Error){ break; }
							// Elements are appended in input order, so index 0 is the first JSON
							// element.
							list.Add(t.Int);
						}
						// A new array replaces any earlier one, so a duplicated key keeps its last
						// occurrence. An empty [] gives a zero-length array rather than null.
						remove_cost = list.ToArray();
					}
				}break;
				// Same array handling for enhace_cost_1. A value of [10, 20, 30] sets
				// enhace_cost_1 to the three-element array {10, 20, 30}.
				case "enhace_cost_1":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						enhace_cost_1 = list.ToArray();
					}
				}break;
				case "enhace_cost_2":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						enhace_cost_2 = list.ToArray();
					}
				}break;
				case "enhace_cost_3":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						enhace_cost_3 = list.ToArray();
					}
				}break;
				case "enhace_cost_4":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						enhace_cost_4 = list.ToArray();
					}
				}break;
				case "enhace_cost_5":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						enhace_cost_5 = list.ToArray();
					}
				}break;
				case "enhace_cost_6":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						enhace_cost_6 = list.ToArray();
					}
				}break;
				// Probability arrays are stored as raw integers with no scaling or range check, so
				// a 50 in the JSON is 50 in true_upgrade_prob_1.
				case "true_upgrade_prob_1":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_upgrade_prob_1 = list.ToArray();
					}
				}break;
				case "true_upgrade_prob_2":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_upgrade_prob_2 = list.ToArray();
					}
				}break;
				case "true_upgrade_prob_3":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_upgrade_prob_3 = list.ToArray();
					}
				}break;
				case "true_upgrade_prob_4":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_upgrade_prob_4 = list.ToArray();
					}
				}break;
				case "true_upgrade_prob_5":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_upgrade_prob_5 = list.ToArray();
					}
				}break;
				case "true_upgrade_prob_6":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_upgrade_prob_6 = list.ToArray();
					}
				}break;
				// max_lv is read like the cost arrays, and nothing compares its length with the
				// other arrays.
				case "max_lv":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						max_lv = list.ToArray();
					}
				}break;
				// true_enhance_lv follows the same rules, including keeping the partial data when
				// an Error token cuts the array short.
				case "true_enhance_lv":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						true_enhance_lv = list.ToArray();
					}
				}break;
				// option_open_lv_1 stays null if the JSON gives it as anything other than an
				// array, such as a bare number.
				case "option_open_lv_1":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_open_lv_1 = list.ToArray();
					}
				}break;
				case "option_open_lv_2":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_open_lv_2 = list.ToArray();
					}
				}break;
				case "option_open_lv_3":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_open_lv_3 = list.ToArray();
					}
				}break;
				case "option_open_lv_4":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_open_lv_4 = list.ToArray();
					}
				}break;
				case "option_open_lv_5":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_open_lv_5 = list.ToArray();
					}
				}break;
				case "option_open_lv_6":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_open_lv_6 = list.ToArray();
					}
				}break;
				// These branches repeat the element handling rather than share it, so a change to
				// how elements are read has to be made in every branch separately.
				case "subparam_up_lv_1":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						subparam_up_lv_1 = list.ToArray();
					}
				}break;
				case "subparam_up_lv_2":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						subparam_up_lv_2 = list.ToArray();
					}
				}break;
				case "subparam_up_lv_3":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						subparam_up_lv_3 = list.ToArray();
					}
				}break;
				case "subparam_up_lv_4":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						subparam_up_lv_4 = list.ToArray();
					}
				}break;
				case "subparam_up_lv_5":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						subparam_up_lv_5 = list.ToArray();
					}
				}break;
				case "subparam_up_lv_6":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						subparam_up_lv_6 = list.ToArray();
					}
				}break;
				// For any key in this group, an empty array gives a zero-length array rather than
				// null, so a null check tells an absent key apart from an empty one.
				case "option_up_lv_1":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_up_lv_1 = list.ToArray();
					}
				}break;
				case "option_up_lv_2":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_up_lv_2 = list.ToArray();
					}
				}break;
				case "option_up_lv_3":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_up_lv_3 = list.ToArray();
					}
				}break;
				case "option_up_lv_4":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_up_lv_4 = list.ToArray();
					}
				}break;
				case "option_up_lv_5":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						option_up_lv_5 = list.ToArray();
					}
				}break;
				case "option_up_lv_6":{
					Token t = __reader.GetToken();
					if(t.type == Token.Type.ArrayEnd){ break; }
					if(t.type == Token.Type.Error){ break; }
					if(t.type == Token.Type.ArrayBegin){
						System.Collections.Generic.List<System.Int32> list = new System.Collections.Generic.List<System.Int32>();
						while(true){
							t = __reader.GetToken();
							if(t.type == Token.Type.ArrayEnd){ break; }
							if(t.type == Token.Type.Error){ break; }
							list.Add(t.Int);
						}
						// After this last assignment the reader stands just past the closing
						// bracket of option_up_lv_6.
						option_up_lv_6 = list.ToArray();
					}
				}break;
				// Keys not listed above fall through to here, including misspelled or differently
				// cased variants.
				default:{
					// Skipping the unknown value keeps the constructor's loop aligned on keys;
					// without it, that value would be read as the next key.
					__reader.SkipValue();
				}break;
			}
		}
	}
}
