/*
 * Runs a one-shot share as a Task driven by OnUpdate through three phases: init, then SNS, then
 * close. The SNS phase builds the message text once from the rally count and score and calls the
 * matching SNSPanel method for the chosen type. On the following update it moves to close, which
 * exits the task. The caller must set type, RarryCount and Score before the SNS phase runs,
 * because the message is built only on that phase's first update.
 */
using UnityEngine;

namespace AlviZa
{
	public class SNSPanelManager : Task
	{
		public TYPE type;

		public enum TYPE
		{
			FACEBOOK,
			TWITTER,
			LINE,
		}

		/// <summary>
		/// Holds the share text and caption, fills the text from a localized line, and returns the
		/// redirect URL as both the link and the back URL.
		/// </summary>
		class Message
		{
			public string MESSAGE = "トミックをおこすな！で、Ａ回ラリーが続いたよ！得点はＢ点がでたよ！＃denkyu";

			public string CAPTION = "投稿テスト";


      public enum snstype{
        twitter, 
        line
      }

        public void SetMessage( snstype snstype = snstype.twitter, 
                                int rarrycount = 0,
                                 int score = 0)
        {
          if(snstype == snstype.twitter)
          {
            MESSAGE = replacemessage(1, rarrycount, score);
          }
          else
          {
            MESSAGE = replacemessage(3, rarrycount, score);
          }
        }

        public string Get()
        {
            return MESSAGE;
        }

        public string LinkURL()
        {
			return RDRCT_URL;
        }

        public string BackURL()
        {
			return RDRCT_URL;
        }

		  public string Caption()
		  {
			  return CAPTION;
		  }

		  /// <summary>
		  /// Fetches a text line, turns '▽' into a newline, then replaces 'Ａ' with the rally count
		  /// and 'Ｂ' with the score written with comma thousands separators.
		  /// </summary>
		  private string replacemessage(
                            int textlinenumber = 2,
                            int rarrycount = 0,
                            int score = 0 )

		  {
              string popularity_str = score.ToString();
              
              int popu_strlean = popularity_str.Length;
              
              if(popu_strlean > 3)
              {
                // The first comma goes after the leading group of 1–3 digits: 1234567 has 7
                // digits, and 7 % 3 = 1, so the first comma is inserted at 1.
                int popu_max
                    = popu_strlean % 3;

                if(0==popu_max)
                {
                  popu_max = 3;
                }

                // The step is 4 because each insert adds one character, but the bound stays the
                // original length: 1234567 becomes "1,234567", then "1,234,567" at index 5, and
                // stops at 9. With 123456 the start is 3, giving "123,456".
                for(; popu_max < popu_strlean; popu_max+=4)
                {
                    popularity_str
                        = popularity_str.Insert(popu_max,",");
                }
              }

              string getString = Utility.GetText("sns", textlinenumber, -1);
              
              _DLog("str" + getString);

              string replaceText = Utility.ReplaceString(getString, '▽', "\n");

          
              _DLog("replaceText " + replaceText);

              string replaceText2 = Utility.ReplaceString(replaceText, 'Ａ', rarrycount.ToString());
            
              
              _DLog("replaceText2 " + replaceText2);


              string replaceText3 = Utility.ReplaceString(replaceText2, 'Ｂ', popularity_str);

          
              _DLog("replaceText3 " + replaceText3);

			return replaceText3;
		  }
              
	}

    private const int PHASE_INIT = 0;

	private const int PHASE_SNS = 2;

  private const int PHASE_CLOSE = 3;

	private int f_exitCode;

	/// <summary>
	/// This and f_score are written only through the setter-only properties and are read when the
	/// message is built.
	/// </summary>
	protected int f_rarryCount;

	protected int f_score;

	private static readonly string RDRCT_URL = "http://rdrct.it/denkyutennis";

	public int RarryCount {
    	set{ f_rarryCount = value;}
	}

	public int Score {
  	  set { f_score = value; }
	}

  public SNSPanelManager()
  {
  
  }

  public override void OnAwake()
  {
   
    base.OnAwake();
   
  }

	public override void OnStart()
	{
		base.OnStart();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		
		switch (GetPhase())
		{
			case PHASE_INIT:	_Init();	break;
			case PHASE_SNS:		_Sns();		break;
			case PHASE_CLOSE:	_Close();	break;
		}
	}

	private void _Init()
	{
		// Nothing happens on the phase's first frame; the switch to the SNS phase comes on the
		// next update.
		if(GetPhaseTime() == 0){
		
		}
		else {
			SetPhase(PHASE_SNS);
		}
	}

	private void _Sns()
	{

		// phaseTime is 0 only on the first update of this phase, so the share opens once; the next
		// update moves to close.
		if(phaseTime == 0)
		{
			Message	message = new Message();

			Message.snstype pType = Message.snstype.twitter;
			
			if(type == SNSPanelManager.TYPE.LINE)
			{
				pType = Message.snstype.line;
			}

			message.SetMessage(pType, f_rarryCount, f_score);

			string messageText = message.Get(); 

			
			switch(type)
			{
				case TYPE.FACEBOOK:
				{
					// The arguments fill, in order, the caption, redirect URL, link URL and name
					// of OnFeedFacebook.
					SNSPanel.OnFeedFacebook(messageText
										,message.LinkURL()
				                       	,message.BackURL()
				                       	,message.Caption()
				                       	);
				}
					break;
				
				case TYPE.TWITTER:
				{
					SNSPanel.OnFeedTwitter(
						messageText 
						, ""
						, message.LinkURL()
						, "サンプルちゃんねる"
						, "トミック")
						;
				}
					break;
				
				case TYPE.LINE:
				{
					
					_DLog("line message = " + messageText);
					
					SNSPanel.OnFeedLINE(messageText
						, ""
						, message.LinkURL());
					
					_DLog("line message retval ");
					
				}
					break;
			}
		}
		else
		{
			SetPhase(PHASE_CLOSE);
		}
	}

	private void _Close()
	{
		// The exit code is whatever f_exitCode holds, because this class never assigns it.
		Exit(f_exitCode);
	}

	/// <summary>
	/// The body is empty, so the log calls here and in Message produce no output.
	/// </summary>
	private static
	void
	  _DLog(string msg)
	{

	}
}
}
