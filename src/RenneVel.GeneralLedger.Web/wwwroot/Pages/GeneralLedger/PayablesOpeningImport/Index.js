// Uploads the file of opening payables with the offset account.
$(function () {
    gl.fillAccounts('#offsetAccountId');
    $('#openingPayablesForm').on('submit', function (e) {
        e.preventDefault();
        gl.run(gl.upload('/payables/import-opening', this), function (result) {
            gl.message(result.imported + ' payables were imported and their opening journal posted.', true);
        });
    });
});
