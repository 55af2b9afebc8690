// 后台页面打开选择对话框（选择图片、选择头像）

// 浏览器有 showModalDialog 时照旧用它；没有时用 window.open 打开，对话框关闭后把它的 window.returnValue 交给 callback
function ShowDialog(url, features, callback) {
	if (window.showModalDialog) {
		callback(window.showModalDialog(url, "", features));
		return;
	}
	var win = window.open(url, "", features.replace(/dialog(Width|Height):(\d+)px;?/gi, function (s, n, v) { return n.toLowerCase() + "=" + v + ","; }) + "resizable=yes,scrollbars=yes");
	if (!win) return;
	var timer = setInterval(function () {
		if (!win.closed) return;
		clearInterval(timer);
		callback(win.returnValue);
	}, 200);
}
