/*
 * Answers small AJAX requests with plain-text bodies. Each handler reads query values through
 * FNTRequest, makes one call to Users, Attachments or NewsComments, writes the result and ends the
 * response. The validity handlers write the strings True or False, while thumbnail writes whatever
 * GetThumbnail returns.
 */
namespace Focus.Ajax

{
    using System;
    using System.Text;
    using Focus.Web.UI;
    using System.Web;
using Focus.Factory;

using System.Data;

 using Focus.Common;
    using Focus.Web.UI.Pages;

    public class reghandler : HandlerPage
    {
      


        public override void ProcessRequest(HttpContext context)
        {
            string Action = Common.FNTRequest.GetString("Action");
            string Value = Common.FNTRequest.GetString("Value");
            // Starts as True, so an Action other than Name or Email, including an empty one,
            // reports the value as valid.
            string isVaild = "True";

            switch (Action)
            {
                case "Name":
				// False means the name already exists.
				if ( Users.Exists(Value) ) isVaild = "False";
                    break;
                case "Email":
                    // A result above zero marks the email as already in use.
                    if (Users.FindUserEmail(Value) > 0) isVaild = "False";
                    break;

            }

            context.Response.ContentType = "text/plain";
            context.Response.Write(isVaild);
            context.Response.End();
        }

    }

    public class thumbnail : AdminHandler
    {
      

        public override void ProcessRequest(HttpContext context)
        {
            string imgpath = Common.FNTRequest.GetString("imgpath");
 

            context.Response.ContentType = "text/plain";
            context.Response.Write(Attachments.GetThumbnail(imgpath, 140));
            context.Response.End();
        }

    }
    public class attachmentdel : AdminHandler
    {
        
        public override void ProcessRequest(HttpContext context)
        {
            // Passes 0 as the fallback value for aid.
            int aid = Common.FNTRequest.GetInt("aid", 0);
            string isVaild = "False";

            if (Attachments.DeleteAttachment(aid.ToString()))
            {
                isVaild = "True";
            }


            context.Response.ContentType = "text/plain";
            context.Response.Write(isVaild);
            context.Response.End();
        }
    }

    public class updatecomment : HandlerPage
    {
        
        public override void ProcessRequest(HttpContext context)
        {
            int action = Common.FNTRequest.GetInt("Action", 0);
            string nid = Common.FNTRequest.GetString("Value");

            // Any Action other than 1, including the fallback 0, records an oppose instead of a
            // support.
            if (action ==1)
            {
	           NewsComments.UpdateCommnetSupport(nid);
            }
            else
            {
               NewsComments.UpdateOppose(nid);
            }

            context.Response.ContentType = "text/plain";
            // Writes True whatever the update did.
            context.Response.Write("True");
            context.Response.End();
        }


    }
}
