// The create and edit modal of a receipt account.
(async function () {
    var id = $('#receiptAccountId').val();
    var account = id ? (await gl.api('GET', '/receipt-accounts')).find(function (r) { return r.id === id; }) : null;
    await gl.fillAccounts('#receiptAccountLedger', account && account.accountId);
    if (account) {
        $('#receiptAccountName').val(account.name);
        $('#receiptAccountKind').val(account.kind);
        $('#receiptAccountActive').prop('checked', account.isActive);
    }
    $('#btnReceiptAccountSave').on('click', function () {
        var input = {
            name: $('#receiptAccountName').val(), kind: $('#receiptAccountKind').val(), isActive: $('#receiptAccountActive').is(':checked'),
            accountId: $('#receiptAccountLedger').val() || '00000000-0000-0000-0000-000000000000'
        };
        gl.saveById('/receipt-accounts', id, input, '#receiptAccountModal', '#receiptAccountName-error');
    });
})();
