/*
 * Parses the DevilReview.do reply into three SCComment arrays, SCSkillRank and SCMagatamaRank
 * arrays, and an SCInGameTutorial. The constructor loops over top-level keys, and __parseResponse
 * reads each key's value from the same Reader. Every branch must therefore leave the reader just
 * past that value. The five array keys share one routine: read the first token, give up on
 * ArrayEnd or End, and on ArrayBegin collect elements until ArrayEnd or End. A field whose key is
 * absent or whose value is not an array stays null.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Tutorial;

namespace Peltevex.Http.Devil
{
  public class DevilReviewResponse : TALVORA.Http.Response
  {
    public SCComment[] best_comments;

    public SCComment[] latest_comments;

    public SCComment[] like_comments;

    public SCSkillRank[] skills;

    public SCMagatamaRank[] mgtms;

    public SCInGameTutorial igt;

    public DevilReviewResponse(Reader __reader)
    {
			// A null reader leaves every field null.
			if (__reader == null) return;

			while (true)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
				    continue;
				}
				if (token.type == Token.Type.ObjectEnd)
				{
				    break;
				}

        __parseResponse(token.GetString(), __reader);
			}
    }

    protected override void __parseResponse(string __key, Reader __reader)
    {
      switch (__key)
      {
        case "best_comments":
        {
          // The first token after the key picks the branch. It is consumed whatever its type, so a
          // scalar value leaves best_comments null and that token is gone.
          Token token = __reader.GetToken();
          // Leaving the field null here means an empty list can appear as null on this path, or as
          // a zero-length array when ArrayBegin is followed directly by ArrayEnd.
          if( token.type == Token.Type.ArrayEnd )
          {
            // 空配列の場合はスキップ
            break;
          }
          if( token.type == Token.Type.End )
          {
            // 空データの場合はスキップ
            break;
          }
          if( token.type == Token.Type.ArrayBegin )
          {
            List<SCComment> array = new List<SCComment>();
            while (true)
            {
              // One token is read per element. It is not given to SCComment, whose constructor
              // continues from the reader's position after it.
              token = __reader.GetToken();
              if (token.type == Token.Type.ArrayEnd)
              {
                break;
              }
              // End stops the loop as well, and the elements gathered so far are still stored.
              if( token.type == Token.Type.End )
              {
                break;
              }
              // A null element is kept as a null entry, so positions match the source. For
              // example, [null, {…}] yields a two-entry array whose first entry is null.
              if ( token.type == Token.Type.Null )
              {
                array.Add(null);
                continue;
              }
              array.Add(new SCComment(__reader));
            }
            best_comments = array.ToArray();
          }
          break;
        }
        // Same routine as best_comments, storing into latest_comments.
        case "latest_comments":
        {
          Token token = __reader.GetToken();
          if( token.type == Token.Type.ArrayEnd )
          {
            // 空配列の場合はスキップ
            break;
          }
          if( token.type == Token.Type.End )
          {
            // 空データの場合はスキップ
            break;
          }
          if( token.type == Token.Type.ArrayBegin )
          {
            List<SCComment> array = new List<SCComment>();
            while (true)
            {
              token = __reader.GetToken();
              if (token.type == Token.Type.ArrayEnd)
              {
                break;
              }
              if( token.type == Token.Type.End )
              {
                break;
              }
              if ( token.type == Token.Type.Null )
              {
                array.Add(null);
                continue;
              }
              array.Add(new SCComment(__reader));
            }
            latest_comments = array.ToArray();
          }
          break;
        }
        // Same routine again, storing into like_comments.
        case "like_comments":
        {
          Token token = __reader.GetToken();
          if( token.type == Token.Type.ArrayEnd )
          {
            // 空配列の場合はスキップ
            break;
          }
          if( token.type == Token.Type.End )
          {
            // 空データの場合はスキップ
            break;
          }
          if( token.type == Token.Type.ArrayBegin )
          {
            List<SCComment> array = new List<SCComment>();
            while (true)
            {
              token = __reader.GetToken();
              if (token.type == Token.Type.ArrayEnd)
              {
                break;
              }
              if( token.type == Token.Type.End )
              {
                break;
              }
              if ( token.type == Token.Type.Null )
              {
                array.Add(null);
                continue;
              }
              array.Add(new SCComment(__reader));
            }
            like_comments = array.ToArray();
          }
          break;
        }
        // Same routine with SCSkillRank elements, stored into skills.
        case "skills":
        {
          Token token = __reader.GetToken();
          if( token.type == Token.Type.ArrayEnd )
          {
            // 空配列の場合はスキップ
            break;
          }
          if( token.type == Token.Type.End )
          {
            // 空データの場合はスキップ
            break;
          }
          if( token.type == Token.Type.ArrayBegin )
          {
            List<SCSkillRank> array = new List<SCSkillRank>();
            while (true)
            {
              token = __reader.GetToken();
              if (token.type == Token.Type.ArrayEnd)
              {
                break;
              }
              if( token.type == Token.Type.End )
              {
                break;
              }
              if ( token.type == Token.Type.Null )
              {
                array.Add(null);
                continue;
              }
              array.Add(new SCSkillRank(__reader));
            }
            skills = array.ToArray();
          }
          break;
        }
        // Same routine with SCMagatamaRank elements, stored into mgtms.
        case "mgtms":
        {
          Token token = __reader.GetToken();
          if( token.type == Token.Type.ArrayEnd )
          {
            // 空配列の場合はスキップ
            break;
          }
          if( token.type == Token.Type.End )
          {
            // 空データの場合はスキップ
            break;
          }
          if( token.type == Token.Type.ArrayBegin )
          {
            List<SCMagatamaRank> array = new List<SCMagatamaRank>();
            while (true)
            {
              token = __reader.GetToken();
              if (token.type == Token.Type.ArrayEnd)
              {
                break;
              }
              if( token.type == Token.Type.End )
              {
                break;
              }
              if ( token.type == Token.Type.Null )
              {
                array.Add(null);
                continue;
              }
              array.Add(new SCMagatamaRank(__reader));
            }
            mgtms = array.ToArray();
          }
          break;
        }
        // igt is read as one value by SCInGameTutorial, with no null or array checks before it.
        case "igt":
          igt = new SCInGameTutorial(__reader);
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
