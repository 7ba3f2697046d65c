/*
 * Parses the DevilReviewSend.do reply into three SCComment arrays and the is_unhas flag. The
 * constructor loops over top-level keys, and __parseResponse consumes each key's value from the
 * shared Reader. The three array keys use one routine: the first token must be ArrayBegin, then
 * elements are collected until ArrayEnd or End. An absent or non-array value leaves the field
 * null.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewSendResponse : TALVORA.Http.Response
  {
    public SCComment[] best_comments;

    public SCComment[] latest_comments;

    public SCComment[] like_comments;

    public bool is_unhas = false;

    public DevilReviewSendResponse(Reader __reader)
    {
			// A null reader leaves the arrays null and is_unhas false.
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
          // This token is consumed whatever its type, so a scalar here leaves best_comments null.
          Token token = __reader.GetToken();
          // On this path the field stays null, whereas [] read as ArrayBegin then ArrayEnd gives a
          // zero-length array.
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
              // Each element's first token is read here, and SCComment continues from the position
              // after it.
              token = __reader.GetToken();
              if (token.type == Token.Type.ArrayEnd)
              {
                break;
              }
              // Ending on End still stores whatever elements were collected.
              if( token.type == Token.Type.End )
              {
                break;
              }
              // Null elements become null entries. For example, [{…}, null] gives a two-entry
              // array whose second entry is null.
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
        case "is_unhas":
          // Takes the Bool of the single following token, and stays false when the key is missing.
          is_unhas = __reader.GetToken().Bool;
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
