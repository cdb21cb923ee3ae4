// Stand-in for the redirect service (https://mmg-redirect.example/rgregole in the plug-in): it
// runs the named function of an "rgregole" command and answers the command with RetValue set.
// CHECK_PENDENZE: whether any doctor has pending requests or measures;
// RECALL_CALLONSINGLE_FUNC: recorded in State.RecallCalls, answered true.
using System.Collections.Generic;

namespace CloudServer
{
    public class RedirectService
    {
        /// <summary>The command as the plug-in's RGRegoleFuncProt sends it.</summary>
        public class FuncCall
        {
            public string FuncName;
            public bool ByRef;
            public List<string> Params = new List<string>();
            public object RetValue;
        }

        private readonly Server _server;

        public RedirectService(Server server)
        {
            _server = server;
        }

        public Response Handle(Request r)
        {
            FuncCall call = r.BodyAs<FuncCall>();
            switch (call.FuncName)
            {
                case "CHECK_PENDENZE":
                    call.RetValue = _server.State.HasPendingItems();
                    break;
                case "RECALL_CALLONSINGLE_FUNC":
                    _server.State.RecallCalls.Add(call.Params);
                    call.RetValue = true;
                    break;
                default:
                    throw new HttpError(400, "unknown function: " + call.FuncName);
            }
            return Response.Json(call);
        }
    }
}
