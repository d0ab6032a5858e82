<%@ Page Language="C#" %>
<html>
<body>
    <pre><%= HttpUtility.HtmlEncode(Session["ExceptionContent"]) %></pre>
</body>
</html>
