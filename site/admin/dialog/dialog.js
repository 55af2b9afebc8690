// 对话框页面（uploadimg.aspx、upload.aspx、qqface.aspx）调用的函数

// 框架窗口以 iframe 的 id 为名，父窗口才能像 IE 那样按 id 取到它（uploadimg 的 d_file.CheckUploadForm()）
if (window.frameElement && frameElement.id && !window.name) window.name = frameElement.id;

// 文件名是否以 sExt（如 "gif|jpg|png"）中的某个扩展名结尾，不分大小写
function IsExt(url, sExt) {
	if (url.lastIndexOf(".") < 0) return false;
	var ext = url.substr(url.lastIndexOf(".") + 1).toLowerCase();
	var exts = sExt.toLowerCase().split("|");
	for (var i = 0; i < exts.length; i++) {
		if (exts[i] != "" && exts[i] == ext) return true;
	}
	return false;
}

// 显示提示并把焦点放到出错的输入框
function BaseAlert(theText, notice) {
	alert(notice);
	theText.focus();
}

// 头像字段保存的路径：相对网站根目录，如 images/face/7_m.gif
function relativePath2setPath(url) {
	return url;
}

// 按内容（id 为 tabDialogSize 的表格）调整对话框窗口大小
function adjustDialog() {
	var t = document.getElementById("tabDialogSize");
	var w = t.offsetWidth + t.offsetLeft * 2, h = t.offsetHeight + t.offsetTop * 2;
	if (window.dialogWidth) {
		window.dialogWidth = (w + 6) + "px";
		window.dialogHeight = (h + 30) + "px";
	} else {
		window.resizeTo(w + window.outerWidth - window.innerWidth, h + window.outerHeight - window.innerHeight);
	}
}
