// 后台页面的异步请求（attachmentgrip.aspx 的删除链接）
var KL = {
	// 请 attachmentdel.ashx 删除附件，成功后重新列出 aidlist 中其余的附件
	DeleteAttachment: function (aid, aidlist) {
		if (!confirm("确定删除此附件吗？")) return;
		var x = new XMLHttpRequest();
		x.open("GET", "attachmentdel.ashx?aid=" + aid + "&t=" + new Date().getTime(), true);
		x.onreadystatechange = function () {
			if (x.readyState != 4) return;
			if (x.responseText != "True") { alert("删除失败"); return; }
			var rest = [], list = aidlist.split(",");
			for (var i = 0; i < list.length; i++) {
				if (list[i] != String(aid)) rest.push(list[i]);
			}
			location.href = location.pathname + "?aidlist=" + rest.join(",");
		};
		x.send(null);
	}
};
