/*
 * Attribute carrying a kind string and a content string, exposed read-only through Kind and
 * Content.
 */
using System;

public class DoubleStringValue : Attribute
{
  private string _kind;
  private string _content;

  public DoubleStringValue(string kind, string content)
  {
    this._kind = kind;
    this._content = content;
  }

  public string Content => this._content;

  public string Kind => this._kind;
}
