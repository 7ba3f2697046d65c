/*
 * Reports a finished tutorial battle to the server and parses the reward and user data it returns.
 * Create fills in the nine result values. Setting then sets the "sim" endpoint, the account key
 * and a timeout of 5, and registers the request with the manager. Unlike the other tutorial
 * requests in these files, it sets IsPostMethod to true. Parse builds a
 * TutorialBattleResultResponse and copies res_code and msg onto the request.
 */
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class TutorialBattleResultRequest : TALVORA.Http.Request
			{
				public int result;
				public string an_info;
				public int smn_change;
				/// <summary>
				/// max_damage is a long, so values beyond the int range are kept, and it is sent as
				/// its decimal text.
				/// </summary>
				public long max_damage;
				public int turn;
				public int p_act;
				public int e_act;
				public int mem_cnt;
				public int dtcr_err;

			private TutorialBattleResultRequest()
			{
				Setting();
			}

			private TutorialBattleResultRequest(int result, string an_info, int smn_change, long max_damage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err)
			{
				this.result = result;
				this.an_info = an_info;
				this.smn_change = smn_change;
				this.max_damage = max_damage;
				this.turn = turn;
				this.p_act = p_act;
				this.e_act = e_act;
				this.mem_cnt = mem_cnt;
				this.dtcr_err = dtcr_err;
				Setting();
			}

			private void Setting()
			{
				Url = "TutorialBattleResult.do";
				Server = TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5;
				IsPostMethod = true;
				TALVORA.Http.Manager.Add(this);
			}

			public static TutorialBattleResultRequest Create()
			{
				return new TutorialBattleResultRequest();
			}

			public static TutorialBattleResultRequest Create(int result, string an_info, int smn_change, long max_damage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err)
			{
				return new TutorialBattleResultRequest(result, an_info, smn_change, max_damage, turn, p_act, e_act, mem_cnt, dtcr_err);
			}

			protected override void SetupField(TALVORA.Http.Connection __hc)
			{
				__hc.AddField("result", result.ToString());
				// an_info is passed through without conversion. The other eight values go through
				// ToString, so result 1 becomes "1".
				__hc.AddField("an_info", an_info);
				__hc.AddField("smn_change", smn_change.ToString());
				__hc.AddField("max_damage", max_damage.ToString());
				__hc.AddField("turn", turn.ToString());
				__hc.AddField("p_act", p_act.ToString());
				__hc.AddField("e_act", e_act.ToString());
				__hc.AddField("mem_cnt", mem_cnt.ToString());
				__hc.AddField("dtcr_err", dtcr_err.ToString());
			}

			protected override TALVORA.Http.Response Parse(string __text)
			{
				Json.Reader __reader = new Json.Reader(__text);
				TutorialBattleResultResponse __res = new TutorialBattleResultResponse(__reader);
				ResCode = __res.res_code;
				ErrMsg = __res.msg;
				return __res;
			}
			}

			public class TutorialBattleResultResponse : TALVORA.Http.Response
			{
				public Http.Result.SCReward reward;
				public Http.Prize.SCPrize first_prize;
				public Http.User.SCUser usr;

			public TutorialBattleResultResponse(Json.Reader __reader)
			{
				// With a null reader, reward, first_prize and usr all stay null.
				if(__reader == null) return;
				while(true)
				{
					Json.Token __jtk = __reader.GetToken();
					if(__jtk.type == Json.Token.Type.ObjectBegin) continue;
					if(__jtk.type == Json.Token.Type.ObjectEnd) break;
					__parseResponse(__jtk.GetString(), __reader);
				}
			}
			protected override void __parseResponse(string __key, Json.Reader __reader)
			{
				switch (__key)
				{
					case "reward":
						// Each object value is parsed by the nested type's constructor, which is
						// given the same reader.
						reward = new Http.Result.SCReward(__reader);
						break;
					case "first_prize":
						first_prize = new Http.Prize.SCPrize(__reader);
						break;
					case "usr":
						usr = new Http.User.SCUser(__reader);
						break;
					default:
						// Keys not listed here are left to the base Response parser.
						base.__parseResponse(__key, __reader);
						break;
				}
			}
			}
		}
	}
}
