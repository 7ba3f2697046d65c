/*
 * Reads a quest mission's id and val from JSON and turns them into display text. The desc property
 * looks up the mission definition through BD, which builds a shared static table of ten
 * SCBDMission entries on first use. It then formats that entry's description with an attribute
 * name derived from val when the mission type takes one. The table is filled once per process, and
 * its text is kept from then on.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Text;

namespace Peltevex.Http.Quest
{
		public class SCMission
		{
				public int id;
				public int val;

				public SCMission ()
				{
				}

				public SCMission (Reader __reader)
				{
						if (__reader == null) {
								return;
						}

						for (;;) {
								var __t = __reader.GetToken ();
								if (__t.type == Token.Type.ObjectBegin) {
										continue;
								}
								if (__t.type == Token.Type.ObjectEnd) {
										break;
								}
								__parseResponse (__t.GetString (), __reader);
						}
				}

				protected virtual void __parseResponse (string __key, Reader __reader)
				{
						switch (__key) {
						case "id":
								id = __reader.GetToken ().Int;
				break;
						case "val":
								val = __reader.GetToken ().Int;
				break;
						default:
								__reader.SkipValue ();
				break;
						}
				}

				public string desc {
						get {
								string val_nm = string.Empty;

								// Only definitions 0, 1 and 4 use val as an attribute; for the
								// rest, {0} receives an empty string. For example, id 0 with val 2
								// looks up the text for devil_skill_attr_fire and places it into
								// the description.
								switch (BD.id) {
								case 0:     // 特定属性で撃破
                        case 1:     // 特定属性を使わずに撃破
                        case 4:
                                val_nm = AttributeName (val);
				break;
								default:
										val_nm = string.Empty;
				break;
								}

								// BD.desc is used as the format string, so any braces in text from
								// the text manager are interpreted by string.Format.
								string desc = string.Format (BD.desc, val_nm);
								return desc;
						}
				}

				/// <summary>
				/// Maps 1 to 8 to text keys and returns their looked-up text; 0, 9 and any other
				/// value return an empty string without a lookup. The parameter shadows the val
				/// field.
				/// </summary>
				private string AttributeName (int val)
				{
						string desc = string.Empty;
						switch (val) {
						case 0:
						case 9:
						default:
								return string.Empty;
						case 1:
								desc = "devil_skill_attr_phy";
				break;
						case 2:
								desc = "devil_skill_attr_fire";
				break;
						case 3:
								desc = "devil_skill_attr_ice";
				break;
						case 4:
								desc = "devil_skill_attr_elec";
				break;
						case 5:
								desc = "devil_skill_attr_force";
				break;
						case 6:
								desc = "devil_skill_attr_light";
				break;
						case 7:
								desc = "devil_skill_attr_dark";
				break;
						case 8:
								desc = "devil_skill_attr_almighty";
				break;
						}

						return TALVORA.Text.Manager.GetText (desc);
				}

				#region Definition
				/// <summary>
				/// Shared by all SCMission instances, and stays null until BD is first read.
				/// </summary>
				static SCBDMission[] mission = null;

				public SCBDMission BD {
						get {
								// The table is built once, and initialized is set only after every
								// entry is filled.
								if (!initialized) {
										mission = new SCBDMission[10] ;

										// Each entry's index equals its id, so BD.id matches the
										// mission id used to index it.
										for (int i = 0; i < mission.Length; ++i) {
												mission [i] = new SCBDMission ();
												mission [i].id = i;

												switch (i) {
												case 0:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_attribute_finish", "{0}");
						break;

                                case 1:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_without_attribute", "{0}");
						break;

                                case 2:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_without_heal");
						break;

                                case 3:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_without_item");
						break;

                                case 4:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_use_attribute", "{0}");
						break;

                                case 5:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_use_heal");
						break;

                                case 6:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_use_item");
						break;

                                case 7:
                                        mission [i].desc = TALVORA.Text.Manager.GetText ("quest_battle_mission_type_alive_all");
						break;

                                // Entries 8 and 9 get a fixed placeholder description.
                                default:
                                        mission [i].desc = "ミッション[{0}] : 説明";
						break;
												}
										}

										initialized = true;
								}

								// id must be 0 to 9; any other value throws
								// IndexOutOfRangeException.
								return mission [id];
						}
				}
 
				private static bool initialized;
				#endregion
		}
}
