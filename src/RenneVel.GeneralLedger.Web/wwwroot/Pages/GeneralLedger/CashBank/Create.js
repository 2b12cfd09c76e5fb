// The create modal: code, Arabic and English name; the account gets its own ledger account.
(function () {
    $('#btnCreateSave').on('click', function () {
        var input = { code: $('#createCode').val(), arabicName: $('#createArabicName').val(), englishName: $('#createEnglishName').val() };
        gl.save('POST', '/cash-bank', input, '#cashBankCreateModal', '#createCode-error');
    });
})();
