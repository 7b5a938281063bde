/*
 * Wraps a single regex match. Match compiles the pattern, stores the result and returns this so
 * calls can be chained. GetValue then reads a named group's text from the stored result, and a
 * group that did not match gives an empty string.
 */
using System.Text.RegularExpressions;

//! 正規表現ビルダー
public class RegMatcher
{
    protected Match mMatchResult;

    //! 検索結果
    public Match Result
    {
        get { return this.mMatchResult; }
    }

    //! マッチ
    public RegMatcher Match(string str, string pattern)
    {
        Regex regex = new Regex(pattern);
        this.mMatchResult = regex.Match(str);
        return this;
    }

    //! 値を取得
    public string GetValue(string indexName)
    {
        string ret = string.Empty;
        if (this.mMatchResult.Groups[indexName] != null)
        {
            ret = this.mMatchResult.Groups[indexName].Value;
        }
        return ret;
    }
}
